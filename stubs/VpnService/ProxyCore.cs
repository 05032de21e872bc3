using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ObneRix.Stubs.VpnService;

/// <summary>
/// The running core of one profile: its outbounds, the clash API served with HttpListener at the
/// profile's external_controller, and the core log at the profile's log.output.
/// </summary>
public sealed class ProxyCore : IAsyncDisposable
{
    private static readonly JsonSerializerOptions JsonOptions = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    private readonly Dictionary<string, Proxy> _proxies = new();
    private readonly object _gate = new();
    private readonly HttpListener _listener = new();
    private readonly string? _logPath;
    private Task? _serving;

    private ProxyCore(string controller, string? logPath)
    {
        Controller = controller;
        _logPath = logPath;
    }

    /// <summary>The host:port the clash API is served on.</summary>
    public string Controller { get; }

    /// <summary>
    /// Loads the profile and starts its clash API; throws with a message for the client when the
    /// profile cannot be read, names no external_controller, or the address cannot be bound.
    /// </summary>
    public static ProxyCore Start(string profilePath)
    {
        JsonNode root;
        try
        {
            root = JsonNode.Parse(File.ReadAllText(profilePath)) ?? throw new InvalidDataException("empty");
        }
        catch (Exception ex)
        {
            throw new InvalidDataException($"Cannot read the profile {profilePath}: {ex.Message}", ex);
        }

        var controller = root["experimental"]?["clash_api"]?["external_controller"] is JsonValue value
                         && value.TryGetValue<string>(out var text) && text.Length > 0
            ? text
            : throw new InvalidDataException("The profile has no experimental.clash_api.external_controller");

        string? logPath = null;
        if (root["log"] is JsonObject log && log["disabled"]?.GetValue<bool>() != true)
            logPath = log["output"]?.GetValue<string>();

        var core = new ProxyCore(controller, logPath);
        foreach (var outbound in root["outbounds"]?.AsArray() ?? [])
        {
            var tag = outbound?["tag"]?.GetValue<string>();
            if (tag is null)
                continue;
            var members = outbound!["outbounds"]?.AsArray().Select(m => m!.GetValue<string>()).ToList() ?? [];
            var type = outbound["type"]?.GetValue<string>() ?? "";
            var proxy = new Proxy(tag, type, members, outbound["server"]?.GetValue<string>(),
                outbound["server_port"]?.GetValue<int>() ?? 0);
            // A selector starts on its default member, or on its first.
            var preferred = outbound["default"]?.GetValue<string>();
            proxy.Selected = preferred is not null && members.Contains(preferred) ? preferred : members.FirstOrDefault();
            core._proxies[tag] = proxy;
        }

        core._listener.Prefixes.Add($"http://{controller}/");
        try
        {
            core._listener.Start();
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException($"Cannot serve the clash API on {controller}: {ex.Message}", ex);
        }
        core._serving = Task.Run(core.ServeAsync);
        core.Log("INFO", $"started, clash api on {controller}");
        return core;
    }

    /// <summary>Stops the clash API and writes the last log line.</summary>
    public async ValueTask DisposeAsync()
    {
        _listener.Close();
        if (_serving is not null)
            await _serving;
        Log("INFO", "stopped");
    }

    private async Task ServeAsync()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception ex) when (ex is HttpListenerException or ObjectDisposedException or InvalidOperationException)
            {
                return; // the listener was closed
            }
            _ = Task.Run(() => HandleAsync(context));
        }
    }

    private async Task HandleAsync(HttpListenerContext context)
    {
        var response = context.Response;
        try
        {
            var (status, body) = await RouteAsync(context.Request);
            response.StatusCode = status;
            if (body is not null)
            {
                var bytes = Encoding.UTF8.GetBytes(body.ToJsonString(JsonOptions));
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                await response.OutputStream.WriteAsync(bytes);
            }
        }
        catch (Exception ex)
        {
            Log("ERROR", $"{context.Request.HttpMethod} {context.Request.RawUrl}: {ex.Message}");
            response.StatusCode = 500;
        }
        finally
        {
            response.Close();
        }
    }

    // Path segments are split before unescaping, so a tag holding "/" (sent as %2F) stays one name.
    private async Task<(int Status, JsonNode? Body)> RouteAsync(HttpListenerRequest request)
    {
        var path = request.RawUrl ?? "/";
        var query = path.IndexOf('?');
        if (query >= 0)
            path = path[..query];
        var segments = path.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
        if (segments[0] != "proxies")
            return NotFound();

        switch (segments.Length, request.HttpMethod)
        {
            case (1, "GET"):
                lock (_gate)
                {
                    var all = new JsonObject();
                    foreach (var proxy in _proxies.Values)
                        all[proxy.Name] = ToJson(proxy);
                    return (200, new JsonObject { ["proxies"] = all });
                }
            case (2, "GET"):
                lock (_gate)
                    return _proxies.TryGetValue(segments[1], out var proxy) ? (200, ToJson(proxy)) : NotFound();
            case (2, "PUT"):
                string? member;
                try
                {
                    using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
                    member = JsonNode.Parse(await reader.ReadToEndAsync())?["name"]?.GetValue<string>();
                }
                catch (Exception ex) when (ex is JsonException or InvalidOperationException)
                {
                    member = null;
                }
                return Select(segments[1], member);
            case (3, "GET") when segments[2] == "delay":
                return await DelayAsync(segments[1], request.QueryString["timeout"]);
            default:
                return NotFound();
        }
    }

    private (int, JsonNode?) Select(string group, string? member)
    {
        if (member is null)
            return Error(400, "Body invalid");
        lock (_gate)
        {
            if (!_proxies.TryGetValue(group, out var selector))
                return NotFound();
            if (selector.Type != "selector")
                return Error(400, "Must be a Selector");
            if (!selector.Members.Contains(member))
                return Error(400, "Selector update error: not found");
            selector.Selected = member;
        }
        Log("INFO", $"selector {group} -> {member}");
        return (204, null);
    }

    private async Task<(int, JsonNode?)> DelayAsync(string name, string? timeoutText)
    {
        if (!int.TryParse(timeoutText, out var timeout) || timeout <= 0)
            return Error(400, "Body invalid");

        // A group is tested through the member it currently uses.
        var chain = new List<Proxy>();
        lock (_gate)
        {
            if (!_proxies.TryGetValue(name, out var proxy))
                return NotFound();
            chain.Add(proxy);
            while (proxy.Type is "selector" or "urltest" && Now(proxy) is { } now && _proxies.TryGetValue(now, out proxy))
                chain.Add(proxy);
        }
        var node = chain[^1];
        if (node.Server is null || node.Port == 0)
            return Error(400, $"{node.Name} cannot be tested");

        int delay;
        using (var client = new TcpClient())
        using (var cts = new CancellationTokenSource(timeout))
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                await client.ConnectAsync(node.Server, node.Port, cts.Token);
                delay = (int)Math.Ceiling(stopwatch.Elapsed.TotalMilliseconds);
            }
            catch (Exception ex) when (ex is OperationCanceledException or SocketException)
            {
                lock (_gate)
                    foreach (var proxy in chain)
                        proxy.LastDelay = null;
                var timedOut = ex is OperationCanceledException;
                Log("ERROR", $"delay {node.Name} {(timedOut ? "timeout" : ex.Message)}");
                return timedOut ? Error(504, "Timeout") : Error(503, "An error occurred in the delay test");
            }
        }

        lock (_gate)
            foreach (var proxy in chain)
                proxy.LastDelay = (DateTime.UtcNow, delay);
        Log("INFO", $"delay {node.Name} {delay}ms");
        return (200, new JsonObject { ["delay"] = delay });
    }

    // The member a group uses: a selector's selected one; for a urltest, the member with the
    // lowest measured delay, or its first before any test. Called under _gate.
    private string? Now(Proxy group)
    {
        if (group.Type != "urltest")
            return group.Selected;
        var fastest = group.Members
            .Select(m => _proxies.GetValueOrDefault(m))
            .Where(p => p?.LastDelay is not null)
            .MinBy(p => p!.LastDelay!.Value.Delay);
        return fastest?.Name ?? group.Members.FirstOrDefault();
    }

    // Called under _gate.
    private JsonObject ToJson(Proxy proxy)
    {
        var entry = new JsonObject { ["name"] = proxy.Name, ["type"] = ClashType(proxy.Type) };
        if (proxy.Type is "selector" or "urltest")
        {
            entry["now"] = Now(proxy);
            entry["all"] = new JsonArray(proxy.Members.Select(m => (JsonNode?)m).ToArray());
        }
        var history = new JsonArray();
        if (proxy.LastDelay is { } last)
            history.Add(new JsonObject { ["time"] = last.Time.ToString("o"), ["delay"] = last.Delay });
        entry["history"] = history;
        return entry;
    }

    // The outbound type as the clash API names it.
    private static string ClashType(string type) => type switch
    {
        "selector" => "Selector",
        "urltest" => "URLTest",
        "block" => "Reject",
        "dns" => "DNS",
        "vmess" => "VMess",
        "vless" => "VLESS",
        "tuic" => "TUIC",
        "http" => "HTTP",
        "ssh" => "SSH",
        "wireguard" => "WireGuard",
        "shadowtls" => "ShadowTLS",
        "anytls" => "AnyTLS",
        "" => "",
        _ => char.ToUpperInvariant(type[0]) + type[1..],
    };

    private static (int, JsonNode?) Error(int status, string message) => (status, new JsonObject { ["message"] = message });

    private static (int, JsonNode?) NotFound() => Error(404, "Resource not found");

    // Appends one line to the core log, e.g. "2026-12-14T03:00:00 INFO selector X -> Y".
    private void Log(string level, string message)
    {
        if (string.IsNullOrEmpty(_logPath))
            return;
        lock (_gate)
        {
            try
            {
                var folder = Path.GetDirectoryName(Path.GetFullPath(_logPath));
                if (folder is not null)
                    Directory.CreateDirectory(folder);
                File.AppendAllText(_logPath, $"{DateTime.Now:yyyy-MM-ddTHH:mm:ss} {level} {message}{Environment.NewLine}");
            }
            catch (IOException ex)
            {
                // A reader that holds the file without write sharing costs a line, not the core.
                Console.WriteLine($"core log write failed: {ex.Message}");
            }
        }
    }

    private sealed class Proxy(string name, string type, List<string> members, string? server, int port)
    {
        public string Name { get; } = name;
        public string Type { get; } = type;
        public List<string> Members { get; } = members;
        public string? Server { get; } = server;
        public int Port { get; } = port;
        public string? Selected { get; set; }
        public (DateTime Time, int Delay)? LastDelay { get; set; }
    }
}
