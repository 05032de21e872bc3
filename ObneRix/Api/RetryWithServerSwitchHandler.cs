using System.Net;
using Microsoft.Extensions.Logging;

namespace ObneRix.Api;

/// <summary>
/// Outermost handler: rebuilds each attempt against the current server, switching servers and
/// backing off between attempts.
/// </summary>
public class RetryWithServerSwitchHandler : DelegatingHandler
{
    private readonly ILogger _logger;
    private readonly Func<string> _getServer;
    private readonly Func<Task> _switchServer;
    private readonly int _maxRetryAttempts;
    private readonly int _baseDelayMs;
    private readonly int _maxDelayMs;
    private readonly int _perAttemptTimeoutMs;

    public RetryWithServerSwitchHandler(
        ILogger logger,
        Func<string> getServer,
        Func<Task> switchServer,
        int maxRetryAttempts = 10,
        int baseDelayMs = 100,
        int maxDelayMs = 30000,
        int perAttemptTimeoutMs = 10000)
    {
        _logger = logger;
        _getServer = getServer;
        _switchServer = switchServer;
        _maxRetryAttempts = maxRetryAttempts;
        _baseDelayMs = baseDelayMs;
        _maxDelayMs = maxDelayMs;
        _perAttemptTimeoutMs = perAttemptTimeoutMs;
    }

    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        // Only path and query are kept, so each attempt can move to whichever server is current.
        var pathAndQuery = request.RequestUri?.PathAndQuery ?? "";
        Exception? lastException = null;
        HttpResponseMessage? lastResponse = null;

        for (var attempt = 1; attempt <= _maxRetryAttempts; attempt++)
        {
            try
            {
                // A sent request cannot be sent again, so each attempt uses a fresh clone.
                using var clonedRequest = await CloneRequestAsync(request, pathAndQuery);

                using var attemptCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                // The per-attempt timeout is linked to the caller's token, so caller cancellation
                // still stops the attempt.
                attemptCts.CancelAfter(_perAttemptTimeoutMs);

                var response = await base.SendAsync(clonedRequest, attemptCts.Token);

                if (response.IsSuccessStatusCode)
                    return response;

                // Client errors and 500 are returned as they are; only other 5xx codes and similar
                // failures are retried.
                if ((int)response.StatusCode >= 400 && (int)response.StatusCode < 500)
                    return response;

                if (response.StatusCode == HttpStatusCode.InternalServerError)
                    return response;

                lastResponse = response;
                _logger.LogWarning("Request failed with {StatusCode}, attempt {Attempt}/{MaxAttempts}",
                    response.StatusCode, attempt, _maxRetryAttempts);
            }
            catch (HttpRequestException ex)
            {
                lastException = ex;
                _logger.LogWarning("Request failed: {Error}, attempt {Attempt}/{MaxAttempts}",
                    ex.Message, attempt, _maxRetryAttempts);
            }
            catch (TaskCanceledException ex) when (!cancellationToken.IsCancellationRequested)
            {
                lastException = ex;
                if (ex.InnerException is TimeoutException)
                {
                    _logger.LogWarning("Connection timeout, attempt {Attempt}/{MaxAttempts}", attempt, _maxRetryAttempts);
                }
                else
                {
                    _logger.LogWarning("Request timeout, attempt {Attempt}/{MaxAttempts}", attempt, _maxRetryAttempts);
                }
            }

            if (attempt < _maxRetryAttempts)
            {
                await _switchServer();
                // Backoff 100, 200, 400 ms and so on, doubling and capped at 30000 ms; there are
                // up to 9 waits with 10 attempts.
                var delay = Math.Min(_baseDelayMs * Math.Pow(2, attempt - 1), _maxDelayMs);
                await Task.Delay((int)delay, cancellationToken);
            }
        }

        // A thrown exception is preferred over a failed response, even when an earlier attempt
        // returned one.
        if (lastException != null)
            throw lastException;

        return lastResponse ?? new HttpResponseMessage(HttpStatusCode.ServiceUnavailable);
    }

    private async Task<HttpRequestMessage> CloneRequestAsync(
        HttpRequestMessage request,
        string pathAndQuery)
    {
        // Surrounding quotes are trimmed from the server string before the base URI is built.
        var newUri = new Uri(new Uri(_getServer().Trim('"')), pathAndQuery);
        var clone = new HttpRequestMessage(request.Method, newUri)
        {
            Version = request.Version
        };

        foreach (var header in request.Headers)
        {
            clone.Headers.TryAddWithoutValidation(header.Key, header.Value);
        }

        if (request.Content != null)
        {
            // The body is buffered into bytes so the same content can be resent on every attempt.
            var contentBytes = await request.Content.ReadAsByteArrayAsync();
            clone.Content = new System.Net.Http.ByteArrayContent(contentBytes);

            foreach (var header in request.Content.Headers)
            {
                clone.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
        }

        foreach (var option in request.Options)
        {
            clone.Options.TryAdd(option.Key, option.Value);
        }

        return clone;
    }
}
