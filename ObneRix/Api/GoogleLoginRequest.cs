using System.Text.Json.Serialization;

namespace ObneRix.Api;

/// <summary>
/// Sent to the server as redirect_url.
/// </summary>
public class GoogleLoginRequest
{
    [JsonPropertyName("redirect_url")]
    public string? RedirectUrl { get; set; }
}
