using System.Text.Json;
using System.Text.Json.Serialization;

namespace ObneRix.Core.Models;

public class SessionInfoResponse : BaseResponse
{
    [JsonPropertyName("session")]
    public Session? Session { get; set; }
}

/// <summary>
/// The account, its region, the display names of the nodes, and the proxy core profile (a JSON
/// object, kept as it came).
/// </summary>
public class Session
{
    [JsonPropertyName("user")]
    public UserInfo User { get; set; } = new();

    [JsonPropertyName("region")]
    public string? Region { get; set; }

    [JsonPropertyName("node_translate")]
    public Dictionary<string, string> NodeTranslate { get; set; } = [];

    [JsonPropertyName("profile")]
    public JsonElement Profile { get; set; }
}
