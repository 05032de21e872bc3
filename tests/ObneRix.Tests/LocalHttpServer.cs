using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ObneRix.Tests;

/// <summary>
/// A loopback HTTP listener for tests: records each request and answers with the status and body
/// the test's handler returns.
/// </summary>
internal sealed class LocalHttpServer : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly Func<RecordedRequest, (int Status, string Body)> _handler;

    public record RecordedRequest(string Method, string Path, string Body, string? Token);

    public List<RecordedRequest> Requests { get; } = [];
    public string Url { get; }

    public LocalHttpServer(Func<RecordedRequest, (int Status, string Body)> handler)
    {
        _handler = handler;
        Url = $"http://127.0.0.1:{FreePort()}";
        _listener.Prefixes.Add(Url + "/");
        _listener.Start();
        _ = Task.Run(LoopAsync);
    }

    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    private async Task LoopAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync(); }
            catch { return; }
            using var reader = new StreamReader(context.Request.InputStream);
            var request = new RecordedRequest(context.Request.HttpMethod, context.Request.Url!.AbsolutePath,
                await reader.ReadToEndAsync(), context.Request.Headers["token"]);
            lock (Requests) Requests.Add(request);
            var (status, body) = _handler(request);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            var bytes = Encoding.UTF8.GetBytes(body);
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }

    public void Dispose() => _listener.Close();
}
