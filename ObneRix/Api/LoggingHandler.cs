using System.Net.Http;
using ObneRix.Core.Models;
using ObneRix.Store;
using Microsoft.Extensions.Logging;

namespace ObneRix.Api;

/// <summary>
/// Innermost handler: logs each request and response, and saves a token from any response that
/// contains one.
/// </summary>
public class LoggingHandler : DelegatingHandler
{
    private readonly ILogger<LoggingHandler> _logger;
    private AppDataStoreManager _dataStore;

    public LoggingHandler(ILogger<LoggingHandler> logger)
    {
        _logger = logger;
        _dataStore = AppDataStoreManager.Instance;
    }

    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        _logger.LogInformation("Request: {Method} {Url}",
            request.Method,
            request.RequestUri);

        // Header names are compared case-insensitively, so the auth header added as "token" is
        // logged as redacted.
        var sensitiveHeaders = new[] { "Authorization", "Cookie", "X-Auth-Token", "token" };
        foreach (var header in request.Headers)
        {
            if (sensitiveHeaders.Contains(header.Key, StringComparer.OrdinalIgnoreCase))
            {
                _logger.LogInformation("Request Header: {Key} = [REDACTED]", header.Key);
            }
            else
            {
                _logger.LogInformation("Request Header: {Key} = {Value}", header.Key, string.Join(", ", header.Value));
            }
        }

        try
        {
            var response = await base.SendAsync(request, cancellationToken);

            _logger.LogInformation("Response: {StatusCode}",
                response.StatusCode);

            if (response.Content != null)
            {
                // Reading the body here buffers it, so callers can still read the content
                // afterwards.
                var responseContent = await response.Content.ReadAsStringAsync();
                _logger.LogDebug("Response Content: {Content}",
                    responseContent.Contains("\"token\"", StringComparison.OrdinalIgnoreCase) ? "[REDACTED]" : responseContent);

                // Check if this is a login response and save the token
                try
                {
                    // Every response body is parsed as a login response; a non-null token from any
                    // endpoint is saved.
                    var loginResponse = System.Text.Json.JsonSerializer.Deserialize<LoginResponse>(responseContent);
                    if (loginResponse?.Token != null)
                    {
                        // Save the token to the settings store
                        await _dataStore.SaveTokenAsync(loginResponse.Token);
                    }
                }
                catch (System.Text.Json.JsonException ex)
                {
                    // A non-JSON body is only logged, and the response is still returned.
                    _logger.LogError(ex, "Failed to parse JSON response");
                }
            }

            return response;
        }
        catch (TaskCanceledException ex) when (ex.InnerException is TimeoutException)
        {
            _logger.LogWarning("Request timeout: {Method} {Url}", request.Method, request.RequestUri);
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error in LoggingHandler SendAsync");
            throw;
        }
    }
}
