using System.Text.Json.Serialization;

namespace ObneRix.Api;

/// <summary>
/// The signup code is optional and is left out when null.
/// </summary>
public class SignupRequest
{
    [JsonPropertyName("email")]
    public string Email { get; set; } = default!;

    [JsonPropertyName("password")]
    public string Password { get; set; } = default!;

    [JsonPropertyName("code")]
    public string? Code { get; set; }
}
