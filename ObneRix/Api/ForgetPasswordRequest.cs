using System.Text.Json.Serialization;

namespace ObneRix.Api;

/// <summary>
/// Only the email address is sent.
/// </summary>
public class ForgetPasswordRequest
{
    [JsonPropertyName("email")]
    public string Email { get; set; } = default!;
}
