using System.Text.Json.Serialization;

namespace ObneRix.Api;

/// <summary>
/// Old password may be null; only the new password is required.
/// </summary>
public class ChangePasswordRequest
{
    [JsonPropertyName("password")]
    public string? Password { get; set; }

    [JsonPropertyName("new_password")]
    public string NewPassword { get; set; } = default!;
}
