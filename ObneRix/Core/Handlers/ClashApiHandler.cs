using System.Net.Http.Json;
using Serilog;

namespace ObneRix.Core.Handlers;

/// <summary>
/// Client of the proxy core's clash API, served on 127.0.0.1 at the port written into the profile.
/// </summary>
public class ClashApiHandler
{
    private static readonly Lazy<ClashApiHandler> _instance = new(() => new ClashApiHandler());
    public static ClashApiHandler Instance => _instance.Value;

    /// <summary>
    /// Group outbounds are not tested on their own unless every proxy is asked for.
    /// </summary>
    private static readonly string[] _groupTypes = ["selector", "urltest", "direct", "block", "dns"];

    private readonly HttpClient _httpClient = new() { Timeout = TimeSpan.FromSeconds(10) };
    private string _apiUrl = string.Empty;

    public void UpdateApiUrl(int port)
    {
        _apiUrl = $"http://127.0.0.1:{port}";
    }

    /// <summary>
    /// Starts a delay test of each proxy and hands every answer body to the callback as it arrives;
    /// a failed request gives an empty answer.
    /// </summary>
    public void ClashProxiesDelayTest(bool blAll, List<ClashProxyModel> proxies, Action<ClashProxyModel, string> callback)
    {
        var targets = blAll ? proxies : proxies.Where(p => !_groupTypes.Contains(p.Type)).ToList();
        foreach (var proxy in targets)
        {
            _ = Task.Run(async () =>
            {
                var result = string.Empty;
                try
                {
                    var url = $"{_apiUrl}/proxies/{Uri.EscapeDataString(proxy.Name ?? string.Empty)}/delay?timeout=5000";
                    result = await _httpClient.GetStringAsync(url);
                }
                catch (Exception ex)
                {
                    Log.Warning(ex, "Delay test failed for {Proxy}", proxy.Name);
                }
                callback(proxy, result);
            });
        }
    }

    /// <summary>
    /// Selects the node in the selector group; true when the core accepted it.
    /// </summary>
    public async Task<bool> ClashSetActiveProxy(string group, string name)
    {
        try
        {
            var url = $"{_apiUrl}/proxies/{Uri.EscapeDataString(group)}";
            using var response = await _httpClient.PutAsJsonAsync(url, new { name });
            return response.IsSuccessStatusCode;
        }
        catch (Exception ex)
        {
            Log.Warning(ex, "Selecting {Name} in {Group} failed", name, group);
            return false;
        }
    }
}
