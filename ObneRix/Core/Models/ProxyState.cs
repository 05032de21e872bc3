namespace ObneRix.Core.Models;

/// <summary>
/// Proxy choices as stored in proxy_state.json. A ClashApiPort of zero means no port was picked yet.
/// </summary>
public class ProxyState
{
    public string ProxyMode { get; set; } = string.Empty;
    public string CurrentNode { get; set; } = string.Empty;
    public string CurrentGroup { get; set; } = string.Empty;
    public int ClashApiPort { get; set; }
}
