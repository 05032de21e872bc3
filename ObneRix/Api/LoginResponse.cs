using System.Text.Json.Serialization;
using ObneRix.Core.Models;

namespace ObneRix.Api;

/// <summary>
/// Token is read from the "token" field of the response.
/// </summary>
public class LoginResponse : BaseResponse
{
    [JsonPropertyName("token")]
    public string Token { get; set; } = default!;
}
