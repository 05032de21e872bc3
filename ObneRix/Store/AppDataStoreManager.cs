/*
 * Keeps the app's user, settings and proxy state as three JSON files in one folder under the
 * roaming application-data directory, plus a profile file named after the current Windows user's
 * SID. Each state has a reader that falls back to a fresh default object when the file is missing
 * or unreadable. Each state also has a whole-object save that serializes, writes a uniquely named
 * temp file and moves it over the target under a lock with a 10-second wait. Field setters read
 * the current object, change one property and save it back, holding a second, untimed lock for
 * that whole cycle. Clear methods delete files without taking any lock.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reactive.Disposables;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ObneRix.Api;
using ObneRix.Core.Models;

namespace ObneRix.Store;

public class AppDataStoreManager : IDisposable
{
    private static AppDataStoreManager? _instance;
    private static readonly object _lock = new();

    /// <summary>
    /// Builds the shared instance lazily with a double-checked lock: the outer null test skips
    /// locking once it exists, and the inner test stops two threads that both saw null from each
    /// constructing one. If the constructor throws, for example because the folder cannot be
    /// created, the error is logged and _instance stays null. This getter then throws
    /// InvalidOperationException, and the next access tries again.
    /// </summary>
    public static AppDataStoreManager Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        try
                        {
                            _instance = new AppDataStoreManager();
                        }
                        catch (Exception ex)
                        {
                            Serilog.Log.Error(ex, "Failed to initialize AppDataStoreManager");
                        }
                    }
                }
            }
            return _instance ?? throw new InvalidOperationException("Failed to initialize AppDataStoreManager");
        }
    }

    /// <summary>
    /// The ObneRix folder under ApplicationData; every state, temp and profile file sits directly
    /// in it, which is what ClearAllDataAsync relies on.
    /// </summary>
    private readonly string _appDataPath;
    private readonly JsonSerializerOptions _jsonOptions;
    /// <summary>
    /// One-slot locks, each held only while one file is written; the save methods wait at most 10
    /// seconds for them before throwing TimeoutException.
    /// </summary>
    private readonly SemaphoreSlim _proxyStateLock;
    private readonly SemaphoreSlim _userStateLock;
    private readonly SemaphoreSlim _settingsStateLock;
    private readonly SemaphoreSlim _profileLock;
    /// <summary>
    /// Held across a field save's read, change and write of its file, so two field saves never
    /// start from the same old state; the save lock inside guards the write alone.
    /// </summary>
    private readonly SemaphoreSlim _proxyStateUpdateLock = new(1, 1);
    private readonly SemaphoreSlim _userStateUpdateLock = new(1, 1);
    private readonly SemaphoreSlim _settingsStateUpdateLock = new(1, 1);

    /// <summary>
    /// Creates the folder up front, and CreateDirectory does nothing if it already exists, so later
    /// reads and writes need not check for it. The JSON options keep C# property names as written,
    /// match them in any case when reading, skip fields, and leave null properties out of the file.
    /// </summary>
    public AppDataStoreManager()
    {
        // 初始化应用数据目录
        _appDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "ObneRix");
        
        // 确保目录存在
        Directory.CreateDirectory(_appDataPath);

        // JSON 序列化选项
        _jsonOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
            IncludeFields = false,
            PropertyNamingPolicy = null
        };

        // 初始化锁
        _proxyStateLock = new SemaphoreSlim(1, 1);
        _userStateLock = new SemaphoreSlim(1, 1);
        _settingsStateLock = new SemaphoreSlim(1, 1);
        _profileLock = new SemaphoreSlim(1, 1);
    }

    #region UserState Methods

    /// <summary>
    /// Reads take no lock; a missing file, a failed read, bad JSON or a literal null all yield a
    /// new UserState, so callers never get null or a parse exception.
    /// </summary>
    public async Task<UserState> GetUserStateAsync()
    {
        var filePath = Path.Combine(_appDataPath, "user_state.json");
        if (!File.Exists(filePath))
        {
            return new UserState();
        }

        try
        {
            // The blocking read runs on the thread pool so the caller's thread is not held during
            // disk I/O.
            var json = await Task.Run(() => File.ReadAllText(filePath));
            return JsonSerializer.Deserialize<UserState>(json, _jsonOptions) ?? new UserState();
        }
        catch
        {
            return new UserState();
        }
    }

    /// <summary>
    /// Replaces the whole file with the given object and merges nothing from disk. It takes only
    /// the write lock, so a direct call is not ordered against a field setter's read-change-write
    /// cycle. If the lock is not free within 10 seconds it throws before touching any file.
    /// </summary>
    public async Task SaveUserStateAsync(UserState state)
    {
        if (!await _userStateLock.WaitAsync(TimeSpan.FromSeconds(10)))
        {
            throw new TimeoutException("SaveUserState lock timeout");
        }

        try
        {
            // The temp file is placed beside the target so the final move stays within one folder,
            // and a fresh Guid per call keeps concurrent or leftover temp files from sharing a
            // name.
            var filePath = Path.Combine(_appDataPath, "user_state.json");
            // 使用唯一的临时文件名避免冲突
            var tempFilePath = Path.Combine(_appDataPath, $"user_state_{Guid.NewGuid():N}.tmp");
            
            try
            {
                var json = JsonSerializer.Serialize(state, _jsonOptions);
                
                // 异步写入临时文件
                await Task.Run(() => File.WriteAllText(tempFilePath, json));
                
                // 异步移动到最终位置（原子操作）
                await Task.Run(() => File.Move(tempFilePath, filePath, overwrite: true));
            }
            catch (Exception ex)
            {
                // The target is only replaced by the final move, so on any failure it keeps its
                // old content. The temp file is removed where possible and the exception is
                // rethrown to the caller.
                Serilog.Log.Error(ex, "Failed to save user state");
                // 如果失败，尝试清理临时文件
                if (File.Exists(tempFilePath))
                {
                    try
                    {
                        File.Delete(tempFilePath);
                    }
                    catch
                    {
                        // 忽略清理失败
                    }
                }
                throw;
            }
        }
        finally
        {
            // Reached only after the wait succeeded, because the timeout path throws before the
            // try, so each release matches exactly one acquire.
            _userStateLock.Release();
        }
    }

    /// <summary>
    /// Writes content verbatim, without JSON serialization, to a file named after the current
    /// Windows user's SID, and returns that full path. The SID and paths are worked out before the
    /// lock, so a failure there throws without waiting. The temp name is fixed as the target plus
    /// .tmp, so _profileLock is what keeps two writers apart.
    /// </summary>
    public async Task<string> SaveProfile(string content)
    {
        string sid = ApiClient.GetWindowsUserSid();
        string filePath = Path.Combine(_appDataPath, $"{sid}.json");
        string tempFilePath = filePath + ".tmp";
        
        if (!await _profileLock.WaitAsync(TimeSpan.FromSeconds(10)))
        {
            throw new TimeoutException("SaveProfile lock timeout");
        }

        try
        {
            // 异步写入临时文件
            await Task.Run(() => File.WriteAllText(tempFilePath, content));
            
            // 异步移动到最终位置（原子操作）
            await Task.Run(() => File.Move(tempFilePath, filePath, overwrite: true));
            
            return filePath;
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "Failed to save profile: {Path}", filePath);
            // 如果失败，尝试清理临时文件
            if (File.Exists(tempFilePath))
            {
                try
                {
                    File.Delete(tempFilePath);
                }
                catch
                {
                    // 忽略清理失败
                }
            }
            throw;
        }
        finally
        {
            _profileLock.Release();
        }
    }

    /// <summary>
    /// Field setter pattern: the update lock is always taken first, and the save lock only inside
    /// SaveUserStateAsync. Example: SaveLoginStateAsync(true) and SaveTokenAsync(t) start together.
    /// The second waits at the update lock, then reads a file already holding IsLoggedIn true, so
    /// both changes survive.
    /// </summary>
    public async Task SaveLoginStateAsync(bool isLoggedIn)
    {
        // The handle releases the update lock when the method ends, including when the read or the
        // save throws.
        using var _ = await EnterAsync(_userStateUpdateLock);
        var state = await GetUserStateAsync();
        state.IsLoggedIn = isLoggedIn;
        await SaveUserStateAsync(state);
    }

    public async Task SaveTokenAsync(string token)
    {
        using var _ = await EnterAsync(_userStateUpdateLock);
        var state = await GetUserStateAsync();
        state.Token = token;
        await SaveUserStateAsync(state);
    }

    /// <summary>
    /// Replaces the whole user state under the update lock, so it cannot land between a field
    /// setter's read and its write.
    /// </summary>
    public async Task SaveUserInfoAsync(UserState userInfo)
    {
        using var _ = await EnterAsync(_userStateUpdateLock);
        await SaveUserStateAsync(userInfo);
    }

    #endregion

    #region SettingsState Methods

    /// <summary>
    /// Same fallback rules as GetUserStateAsync: no lock, and any missing, unreadable or null
    /// content gives a fresh SettingsState.
    /// </summary>
    public async Task<SettingsState> GetSettingsStateAsync()
    {
        var filePath = Path.Combine(_appDataPath, "settings_state.json");
        if (!File.Exists(filePath))
        {
            return new SettingsState();
        }

        try
        {
            var json = await Task.Run(() => File.ReadAllText(filePath));
            return JsonSerializer.Deserialize<SettingsState>(json, _jsonOptions) ?? new SettingsState();
        }
        catch
        {
            return new SettingsState();
        }
    }

    /// <summary>
    /// Same write path as SaveUserStateAsync, with its own lock and temp prefix, so settings saves
    /// and user saves never wait on each other.
    /// </summary>
    public async Task SaveSettingsStateAsync(SettingsState state)
    {
        if (!await _settingsStateLock.WaitAsync(TimeSpan.FromSeconds(10)))
        {
            throw new TimeoutException("SaveSettingsState lock timeout");
        }

        try
        {
            var filePath = Path.Combine(_appDataPath, "settings_state.json");
            // 使用唯一的临时文件名避免冲突
            var tempFilePath = Path.Combine(_appDataPath, $"settings_state_{Guid.NewGuid():N}.tmp");
            
            try
            {
                var json = JsonSerializer.Serialize(state, _jsonOptions);
                
                // 异步写入临时文件
                await Task.Run(() => File.WriteAllText(tempFilePath, json));
                
                // 异步移动到最终位置（原子操作）
                await Task.Run(() => File.Move(tempFilePath, filePath, overwrite: true));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Failed to save settings state");
                // 如果失败，尝试清理临时文件
                if (File.Exists(tempFilePath))
                {
                    try
                    {
                        File.Delete(tempFilePath);
                    }
                    catch
                    {
                        // 忽略清理失败
                    }
                }
                throw;
            }
        }
        finally
        {
            _settingsStateLock.Release();
        }
    }

    /// <summary>
    /// A null themeMode is assigned as is. Because null properties are left out of the JSON, the
    /// next read gets whatever a new SettingsState starts with for that property.
    /// </summary>
    public async Task SaveThemeModeAsync(string themeMode)
    {
        using var _ = await EnterAsync(_settingsStateUpdateLock);
        var state = await GetSettingsStateAsync();
        state.ThemeMode = themeMode;
        await SaveSettingsStateAsync(state);
    }

    public async Task SaveLaunchAtLoginAsync(bool launchAtLogin)
    {
        using var _ = await EnterAsync(_settingsStateUpdateLock);
        var state = await GetSettingsStateAsync();
        state.LaunchAtLogin = launchAtLogin;
        await SaveSettingsStateAsync(state);
    }

    public async Task SaveLanguageAsync(string language)
    {
        using var _ = await EnterAsync(_settingsStateUpdateLock);
        var state = await GetSettingsStateAsync();
        state.Language = language;
        await SaveSettingsStateAsync(state);
    }

    public async Task SaveNotificationsEnabledAsync(bool enabled)
    {
        using var _ = await EnterAsync(_settingsStateUpdateLock);
        var state = await GetSettingsStateAsync();
        state.NotificationsEnabled = enabled;
        await SaveSettingsStateAsync(state);
    }

    /// <summary>
    /// Unlike the other string setters, a null region becomes an empty string, so it is written to
    /// the file instead of being left out.
    /// </summary>
    public async Task SaveSystemRegionAsync(string region)
    {
        using var _ = await EnterAsync(_settingsStateUpdateLock);
        var state = await GetSettingsStateAsync();
        state.Region = region ?? string.Empty;
        await SaveSettingsStateAsync(state);
    }

    /// <summary>
    /// The value is stored as given; no unit or range is checked here.
    /// </summary>
    public async Task SaveUpdatedAtAsync(long updatedAt)
    {
        using var _ = await EnterAsync(_settingsStateUpdateLock);
        var state = await GetSettingsStateAsync();
        state.UpdateAt = updatedAt;
        await SaveSettingsStateAsync(state);
    }

    public async Task SaveCheckUpdatedAtAsync(long checkUpdateAt)
    {
        using var _ = await EnterAsync(_settingsStateUpdateLock);
        var state = await GetSettingsStateAsync();
        state.CheckUpdateAt = checkUpdateAt;
        await SaveSettingsStateAsync(state);
    }

    #endregion

    #region ProxyState Methods

    /// <summary>
    /// Same fallback rules as the other readers: a missing or unreadable file, or null content,
    /// gives a fresh ProxyState.
    /// </summary>
    public async Task<ProxyState> GetProxyStateAsync()
    {
        var filePath = Path.Combine(_appDataPath, "proxy_state.json");
        if (!File.Exists(filePath))
        {
            return new ProxyState();
        }

        try
        {
            var json = await Task.Run(() => File.ReadAllText(filePath));
            return JsonSerializer.Deserialize<ProxyState>(json, _jsonOptions) ?? new ProxyState();
        }
        catch
        {
            return new ProxyState();
        }
    }

    /// <summary>
    /// Same temp-file-and-move write as the other saves, guarded by _proxyStateLock with the same
    /// 10-second limit.
    /// </summary>
    public async Task SaveProxyStateAsync(ProxyState proxyState)
    {
        if (!await _proxyStateLock.WaitAsync(TimeSpan.FromSeconds(10)))
        {
            throw new TimeoutException("SaveProxyState lock timeout");
        }

        try
        {
            var filePath = Path.Combine(_appDataPath, "proxy_state.json");
            // 使用唯一的临时文件名避免冲突
            var tempFilePath = Path.Combine(_appDataPath, $"proxy_state_{Guid.NewGuid():N}.tmp");
            
            try
            {
                var json = JsonSerializer.Serialize(proxyState, _jsonOptions);
                
                // 异步写入临时文件
                await Task.Run(() => File.WriteAllText(tempFilePath, json));
                
                // 异步移动到最终位置（原子操作）
                await Task.Run(() => File.Move(tempFilePath, filePath, overwrite: true));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Failed to save proxy state");
                // 如果失败，尝试清理临时文件
                if (File.Exists(tempFilePath))
                {
                    try
                    {
                        File.Delete(tempFilePath);
                    }
                    catch
                    {
                        // 忽略清理失败
                    }
                }
                throw;
            }
        }
        finally
        {
            _proxyStateLock.Release();
        }
    }

    /// <summary>
    /// A null field comes back as an empty string, so callers cannot tell a stored empty value from
    /// one never saved.
    /// </summary>
    public async Task<string> GetCurrentNodeAsync()
    {
        var state = await GetProxyStateAsync();
        return state.CurrentNode ?? string.Empty;
    }

    public async Task SaveCurrentNodeAsync(string currentNode)
    {
        using var _ = await EnterAsync(_proxyStateUpdateLock);
        var state = await GetProxyStateAsync();
        state.CurrentNode = currentNode;
        await SaveProxyStateAsync(state);
    }

    public async Task SaveProxyModeAsync(string proxyMode)
    {
        using var _ = await EnterAsync(_proxyStateUpdateLock);
        var state = await GetProxyStateAsync();
        state.ProxyMode = proxyMode;
        await SaveProxyStateAsync(state);
    }

    public async Task<string> GetProxyModeAsync()
    {
        var state = await GetProxyStateAsync();
        return state.ProxyMode ?? string.Empty;
    }

    /// <summary>
    /// The port is stored unchecked, so zero or a negative number is written as is.
    /// </summary>
    public async Task SaveClashApiPortAsync(int port)
    {
        using var _ = await EnterAsync(_proxyStateUpdateLock);
        var state = await GetProxyStateAsync();
        state.ClashApiPort = port;
        await SaveProxyStateAsync(state);
    }

    public async Task<string> GetCurrentGroupAsync()
    {
        var state = await GetProxyStateAsync();
        return state.CurrentGroup ?? string.Empty;
    }

    public async Task SaveCurrentGroupAsync(string currentGroup)
    {
        using var _ = await EnterAsync(_proxyStateUpdateLock);
        var state = await GetProxyStateAsync();
        state.CurrentGroup = currentGroup;
        await SaveProxyStateAsync(state);
    }

    #endregion


    /// <summary>
    /// Waits for the gate and returns a handle that releases it.
    /// </summary>
    private static async Task<IDisposable> EnterAsync(SemaphoreSlim gate)
    {
        // No timeout here, unlike the 10-second wait in the save methods, so a field setter queues
        // for as long as earlier setters on the same file take.
        await gate.WaitAsync();
        // Disposable.Create runs its action at most once, so disposing the handle twice still
        // releases the gate only once.
        return Disposable.Create(() => gate.Release());
    }

    #region Clear Methods

    /// <summary>
    /// No lock is taken. The Exists check only skips the thread-pool hop, and File.Delete does not
    /// throw if the file has gone by the time it runs.
    /// </summary>
    public async Task ClearProxyStateAsync()
    {
        var filePath = Path.Combine(_appDataPath, "proxy_state.json");
        if (File.Exists(filePath))
        {
            await Task.Run(() => File.Delete(filePath));
        }
    }


    public async Task ClearUserDataAsync()
    {
        var filePath = Path.Combine(_appDataPath, "user_state.json");
        if (File.Exists(filePath))
        {
            await Task.Run(() => File.Delete(filePath));
        }
    }

    public async Task ClearSettingsDataAsync()
    {
        var filePath = Path.Combine(_appDataPath, "settings_state.json");
        if (File.Exists(filePath))
        {
            await Task.Run(() => File.Delete(filePath));
        }
    }

    /// <summary>
    /// Deletes every file directly in the folder, including the three state files, any SID profile
    /// and leftover .tmp files; subfolders and the folder itself remain. The first delete that
    /// throws stops the loop and the exception reaches the caller, so later files stay in place.
    /// </summary>
    public async Task ClearAllDataAsync()
    {
        await Task.Run(() =>
        {
            var files = Directory.GetFiles(_appDataPath);
            foreach (var file in files)
            {
                File.Delete(file);
            }
        });
    }

    #endregion

    /// <summary>
    /// Frees the semaphores. Any save that waits on them after this point fails.
    /// </summary>
    public void Dispose()
    {
        // Disposing does not clear _instance, so Instance keeps returning this object afterwards.
        _proxyStateLock?.Dispose();
        _userStateLock?.Dispose();
        _settingsStateLock?.Dispose();
        _profileLock?.Dispose();
        _proxyStateUpdateLock.Dispose();
        _userStateUpdateLock.Dispose();
        _settingsStateUpdateLock.Dispose();
    }
}
