using System.Text.Json.Serialization;

namespace ObneRix.Core.Models.Responses;

/// <summary>
/// The sign-in page of the provider, opened in the browser. Apple sign-in uses it too.
/// </summary>
public class GoogleLoginResponse : BaseResponse
{
    [JsonPropertyName("open_url")]
    public string? OpenUrl { get; set; }
}
