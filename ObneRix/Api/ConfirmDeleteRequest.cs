using System.Text.Json.Serialization;

namespace ObneRix.Api;

/// <summary>
/// Sends the auth_code the server issued.
/// </summary>
public class ConfirmDeleteRequest
{
    [JsonPropertyName("auth_code")]
    public string AuthCode { get; set; } = default!;
}
