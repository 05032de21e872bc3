using System.Diagnostics;
using System.Net;
using Microsoft.Extensions.Logging.Abstractions;
using ObneRix.Api;

namespace ObneRix.Tests;

public class RetryWithServerSwitchHandlerTests
{
    private sealed class RecordingHandler(Func<Uri, HttpStatusCode> answer) : HttpMessageHandler
    {
        public List<Uri> Seen { get; } = [];

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Seen.Add(request.RequestUri!);
            return Task.FromResult(new HttpResponseMessage(answer(request.RequestUri!)));
        }
    }

    private static (HttpClient Client, RecordingHandler Inner, List<string> Servers) Build(
        Func<Uri, HttpStatusCode> answer, int attempts, params string[] servers)
    {
        var list = servers.ToList();
        var inner = new RecordingHandler(answer);
        var handler = new RetryWithServerSwitchHandler(NullLogger.Instance, () => list[0],
            () => { if (list.Count > 1) list.RemoveAt(0); return Task.CompletedTask; },
            attempts, 50, 1000, 2000) { InnerHandler = inner };
        return (new HttpClient(handler) { BaseAddress = new Uri(servers[0]) }, inner, list);
    }

    [Fact]
    public async Task A_server_that_is_unavailable_is_left_for_the_next_one_with_the_same_path()
    {
        var (client, inner, _) = Build(uri => uri.Port == 1111 ? HttpStatusCode.ServiceUnavailable : HttpStatusCode.OK,
            5, "http://127.0.0.1:1111", "http://127.0.0.1:2222");

        var response = await client.GetAsync("/client/v1/plan?x=1");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal(["http://127.0.0.1:1111/client/v1/plan?x=1", "http://127.0.0.1:2222/client/v1/plan?x=1"],
            inner.Seen.Select(u => u.ToString()));
    }

    [Fact]
    public async Task Failing_attempts_back_off_doubling_and_the_last_failure_is_returned()
    {
        var (client, inner, _) = Build(_ => HttpStatusCode.BadGateway, 3, "http://127.0.0.1:3333");

        var watch = Stopwatch.StartNew();
        var response = await client.GetAsync("/client/v1/session");

        Assert.Equal(HttpStatusCode.BadGateway, response.StatusCode);
        Assert.Equal(3, inner.Seen.Count);
        Assert.True(watch.ElapsedMilliseconds >= 150, $"waited {watch.ElapsedMilliseconds} ms, expected 50 + 100");
    }

    [Fact]
    public async Task Internal_server_error_is_returned_without_a_retry()
    {
        var (client, inner, _) = Build(_ => HttpStatusCode.InternalServerError, 5, "http://127.0.0.1:4444", "http://127.0.0.1:5555");

        var response = await client.GetAsync("/client/v1/session");

        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Single(inner.Seen);
    }
}
