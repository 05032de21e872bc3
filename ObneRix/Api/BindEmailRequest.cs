using System.Text.Json.Serialization;

namespace ObneRix.Api;

/// <summary>
/// Links an email address to the account, with a password.
/// </summary>
public class BindEmailRequest
{
    [JsonPropertyName("email")]
    public string Email { get; set; } = default!;

    [JsonPropertyName("password")]
    public string Password { get; set; } = default!;
}
