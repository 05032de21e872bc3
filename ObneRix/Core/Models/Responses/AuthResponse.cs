using System.Text.Json.Serialization;

namespace ObneRix.Core.Models.Responses;

/// <summary>
/// Answer to a signup; carries the session token on success.
/// </summary>
public class AuthResponse : BaseResponse
{
    [JsonPropertyName("token")]
    public string? Token { get; set; }
}
