using ObneRix.Store;
using Microsoft.Extensions.Logging;
using System.Net.Http;

namespace ObneRix.Api;

/// <summary>
/// 认证处理器 - 自动添加 token 到请求头
/// </summary>
public class AuthHandler : DelegatingHandler
{
    private readonly AppDataStoreManager _appDataStoreManager;
    private readonly ILogger<AuthHandler> _logger;
    
    // 不需要添加 token 的路径列表
    private static readonly string[] _excludedPaths = new[]
    {
        "/client/v1/login",
        "/client/v1/signup",
        "/client/v1/account/forget"
    };

    public AuthHandler(ILogger<AuthHandler> logger)
    {
        _appDataStoreManager = AppDataStoreManager.Instance;
        _logger = logger;
    }

    /// <summary>
    /// Adds the "token" header to every request except login, signup and password reset, and only
    /// while the user is logged in with a non-empty token.
    /// </summary>
    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request, 
        CancellationToken cancellationToken)
    {
        // 检查是否需要跳过 token（登录/注册/忘记密码不需要 token）
        var isExcluded = _excludedPaths.Any(path => 
            request.RequestUri!.AbsolutePath.EndsWith(path, StringComparison.OrdinalIgnoreCase));

        // 从内存获取 token（AppDataStoreManager 已内置缓存）
        var userState = await _appDataStoreManager.GetUserStateAsync();
        
        if (userState.IsLoggedIn && 
            !string.IsNullOrEmpty(userState.Token) && 
            !isExcluded)
        {
            request.Headers.Add("token", userState.Token);
        }

        return await base.SendAsync(request, cancellationToken);
    }
}
