using System.Globalization;
using System.Net.Http.Headers;
using System.Security.Principal;
using System.Text.Json;
using ObneRix.Core.Models;
using ObneRix.Network.Api;
using ObneRix.Store;
using ObneRix.Utils;
using Microsoft.Extensions.Logging;
using Refit;

namespace ObneRix.Api;

/// <summary>
/// Holds the API server list, a cached HttpClient with its Refit service, and writes token and
/// profile files under the user's roaming AppData folder.
/// </summary>
public class ApiClient
{
    private readonly AppDataStoreManager _dataStore;
    private readonly ILogger<ApiClient> _logger;
    private readonly ILoggerFactory _loggerFactory;
    private readonly object _serverListLock = new();
    private readonly List<string> _defaultApiServers;
    private List<string> _serverList;
    private readonly JsonSerializerOptions _jsonOptions = new() { WriteIndented = true };
    private readonly string _appDataPath;
    private readonly IRestServiceFactory _restServiceFactory;
    private HttpClient? _httpClient; // 缓存 HttpClient 实例
    private readonly object _httpClientLock = new(); // 保护 HttpClient 创建
    private IUserApiService? _userApiService; // 缓存 Refit API 服务实例
    private static readonly SemaphoreSlim _tokenFileLock = new(1, 1);
    private static readonly SemaphoreSlim _profileFileLock = new(1, 1);

    public ApiClient(ILogger<ApiClient> logger, ILoggerFactory loggerFactory, IRestServiceFactory restServiceFactory)
    {
        _dataStore = AppDataStoreManager.Instance;
        _logger = logger;
        _loggerFactory = loggerFactory;
        _restServiceFactory = restServiceFactory;
        _defaultApiServers = new List<string>
        {
            "https://*.primary.example",
            "https://*.secondary.example",
            "https://203.0.113.10:2025",
        };
        // A working copy; SwitchServerAsync removes entries from it while the defaults stay
        // unchanged.
        _serverList = new List<string>(_defaultApiServers);
        _appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
    }

    public string GetApiServer()
    {
        string server;
        lock (_serverListLock)
        {
            // When the list is empty, the first default server is used instead.
            server = _serverList.Count > 0 ? _serverList[0] : _defaultApiServers[0];
        }
        // "*" in a host is replaced by the current Windows user SID, so each user gets a different
        // host name.
        return server.Replace("*", GetWindowsUserSid());
    }

    public string GetUpdateUrl()
    {
        var server = GetApiServer().TrimEnd('/');
        return server + "/client/v1/update/windows/appcast.xml";
    }

    public List<string> GetApiServers()
    {
        var currentServer = GetApiServer();
        var result = new List<string> { currentServer };
        // Comparing against the substituted current server never matches a wildcard default, so
        // those defaults always follow it.
        result.AddRange(_defaultApiServers.Where(s => s != currentServer));
        return result;
    }

    public void SetApiServer(string? server)
    {
        if (!string.IsNullOrEmpty(server))
        {
            lock (_serverListLock)
            {
                // Replaces only the head entry and leaves any fallbacks after it in place.
                if (_serverList.Count > 0)
                    _serverList[0] = server;
                else
                    _serverList.Add(server);
            }
        }
    }

    public async Task SwitchServerAsync()
    {
        var needsDnsFetch = false;
        lock (_serverListLock)
        {
            // Drops the current head only while another server remains behind it, so the list is
            // never emptied here.
            if (_serverList.Count > 1)
            {
                _serverList.RemoveAt(0);
                _logger.LogInformation("Switched to API server: {Server}", _serverList[0]);
            }
            else
            {
                needsDnsFetch = true;
            }
        }

        if (needsDnsFetch)
        {
            _logger.LogInformation("Fetching server list from DNS...");
            // The DNS query runs outside the lock because a lock cannot be held across an await.
            var dnsServers = await DnsOverHttps.QueryTxtRecords("v1.lookup.example");
            lock (_serverListLock)
            {
                if (dnsServers.Count > 0)
                {
                    _serverList.Clear();
                    foreach (var server in dnsServers)
                    {
                        _serverList.Add(server);
                    }
                    _logger.LogInformation("Got {Count} servers from DNS", _serverList.Count);
                }
                // If DNS returned nothing, the list is refilled from the defaults so GetApiServer
                // always has an entry to return.
                if (_serverList.Count == 0)
                {
                    _serverList = new List<string>(_defaultApiServers);
                    _logger.LogInformation("Reset to default server list");
                }
            }
        }
    }

    public async Task SaveUserToken(string? token)
    {
        // A static semaphore, so every instance shares it; waiting longer than 10 seconds throws.
        if (!await _tokenFileLock.WaitAsync(TimeSpan.FromSeconds(10)))
        {
            throw new TimeoutException("SaveUserToken lock timeout");
        }

        var filePath = Path.Combine(_appDataPath, "user_token.json");
        var tempFilePath = filePath + ".tmp";
        try
        {
            // A null token is written as the JSON literal null.
            var jsonString = token != null
                ? JsonSerializer.Serialize(token, _jsonOptions)
                : "null";

            // 先写入临时文件
            await Task.Run(() => File.WriteAllText(tempFilePath, jsonString));

            // 原子替换文件
            await Task.Run(() => File.Move(tempFilePath, filePath, overwrite: true));
        }
        catch
        {
            // 清理临时文件
            if (File.Exists(tempFilePath))
            {
                try { File.Delete(tempFilePath); } catch { }
            }
            // The temp file is removed and the original exception is rethrown.
            throw;
        }
        finally
        {
            _tokenFileLock.Release();
        }
    }

    public async Task<string?> GetUserToken()
    {
        var userState = await _dataStore.GetUserStateAsync();
        if (userState.IsLoggedIn && !string.IsNullOrEmpty(userState.Token))
        {
            return userState.Token;
        }
        // Returns an empty string, not null, when the user is logged out.
        return string.Empty;
    }

    public string GetLocaleIdentifier()
    {
        return CultureInfo.CurrentCulture.Name;
    }

    /// <summary>
    /// 获取 Refit API 服务实例
    /// 使用 Refit 的 ApiException 提供类型安全的错误处理
    /// 服务实例会被缓存以避免重复创建
    /// </summary>
    public IUserApiService GetApiService()
    {
        // Built once over the cached HttpClient, so server switches happen inside the handler and
        // not by creating a new service.
        if (_userApiService == null)
        {
            lock (_httpClientLock)
            {
                if (_userApiService == null)
                {
                    var httpClient = GetOrCreateHttpClient();
                    _userApiService = _restServiceFactory.Create<IUserApiService>(httpClient);
                    _logger.LogInformation("Created API service with retry handler");
                }
            }
        }
        return _userApiService;
    }

    /// <summary>
    /// 获取或创建 HttpClient
    /// 复用 HttpClient 实例可以避免端口耗尽问题，提升性能
    /// </summary>
    private HttpClient GetOrCreateHttpClient()
    {
        if (_httpClient == null)
        {
            lock (_httpClientLock)
            {
                if (_httpClient == null)
                {
                    _httpClient = CreateHttpClient();
                }
            }
        }
        return _httpClient;
    }

    /// <summary>
    /// 创建 HttpClient 并配置消息处理器管道
    /// 处理器链顺序: RetryWithServerSwitchHandler -> AuthHandler -> LoggingHandler -> SocketsHttpHandler
    /// </summary>
    private HttpClient CreateHttpClient()
    {
        var socketsHandler = new SocketsHttpHandler
        {
            ConnectTimeout = TimeSpan.FromSeconds(3)
        };

        var loggingHandler = new LoggingHandler(_loggerFactory.CreateLogger<LoggingHandler>()) { InnerHandler = socketsHandler };
        var authHandler = new AuthHandler(_loggerFactory.CreateLogger<AuthHandler>()) { InnerHandler = loggingHandler };
        // Arguments: 10 attempts, 100 ms base delay, 30000 ms delay cap and 10000 ms per attempt.
        var retryWithServerSwitchHandler = new RetryWithServerSwitchHandler(
            _logger,
            GetApiServer,
            SwitchServerAsync,
            10,
            100,
            30000,
            10000)
        { InnerHandler = authHandler };

        var httpClient = new HttpClient(retryWithServerSwitchHandler);
        // Fixed at creation time, but the retry handler rebuilds every request URI from the
        // current server.
        httpClient.BaseAddress = new Uri(GetApiServer());

        // 不在 HttpClient 级别设置超时，由 RetryWithServerSwitchHandler 管理
        httpClient.Timeout = Timeout.InfiniteTimeSpan;

        // Set User-Agent
        var userAgent = $"ObneRix/{GetAppVersion()} (Windows NT {Environment.OSVersion.Version.Major}.{Environment.OSVersion.Version.Minor})";
        httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);

        // Set Accept-Language
        httpClient.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(GetLocaleIdentifier()));

        return httpClient;
    }

    public static string GetWindowsUserSid()
    {
        // Falls back to "default" when the identity has no user SID, or off Windows, where there
        // is no Windows identity.
        if (!OperatingSystem.IsWindows())
            return "default";
        var identity = WindowsIdentity.GetCurrent();
        return identity.User?.Value ?? "default";
    }

    private string GetAppVersion()
    {
        return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version!.ToString();
    }

    /// <summary>
    /// 写入 Profile 文件到文件系统
    /// </summary>
    /// <param name="profileName">Profile 名称</param>
    /// <param name="content">YAML 配置内容</param>
    public async Task<Uri?> WriteProfileFile(string profileName, string content)
    {
        // A missing name returns null; a lock timeout or a write error also returns null instead
        // of throwing.
        if (string.IsNullOrWhiteSpace(profileName))
        {
            _logger.LogError("WriteProfileFile: profileName is null or empty");
            return null;
        }

        if (!await _profileFileLock.WaitAsync(TimeSpan.FromSeconds(10)))
        {
            _logger.LogError("WriteProfileFile lock timeout");
            return null;
        }

        try
        {
            // 1. 构建文件路径
            var directoryPath = Path.Combine(_appDataPath, "ObneRix", "profiles");

            // 2. 确保目录存在
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            // 3. 构建完整文件路径
            var filePath = Path.Combine(directoryPath, $"{profileName}.yaml");
            var tempFilePath = filePath + ".tmp";

            // 4. 写入文件（UTF-8 编码）
            await Task.Run(() => File.WriteAllText(tempFilePath, content));

            // 5. 原子替换文件
            await Task.Run(() => File.Move(tempFilePath, filePath, overwrite: true));

            // 6. 返回 file:// URI
            return new Uri(filePath);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error writing profile file");

            // 清理临时文件
            var tempFilePath = Path.Combine(_appDataPath, "ObneRix", "profiles", $"{profileName}.yaml.tmp");
            if (File.Exists(tempFilePath))
            {
                try { File.Delete(tempFilePath); } catch { }
            }

            return null;
        }
        finally
        {
            _profileFileLock.Release();
        }
    }

    /// <summary>
    /// 用户登出
    /// </summary>
    public async Task<HttpResponseMessage> Logout()
    {
        // Passes through the full handler chain, so the token is attached and the request is
        // retried like any other.
        return await GetOrCreateHttpClient().PostAsync("api/auth/logout", null);
    }
}
