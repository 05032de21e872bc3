using System.Text.Json.Serialization;

namespace ObneRix.Api;

/// <summary>
/// Email and password credentials for login.
/// </summary>
public class LoginRequest
{
    [JsonPropertyName("email")]
    public string Email { get; set; } = default!;

    [JsonPropertyName("password")]
    public string Password { get; set; } = default!;
}
