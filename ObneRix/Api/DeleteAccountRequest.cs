using System.Text.Json.Serialization;

namespace ObneRix.Api;

/// <summary>
/// Password may be null.
/// </summary>
public class DeleteAccountRequest
{
    [JsonPropertyName("password")]
    public string? Password { get; set; }
}
