using System.Text.Json.Serialization;

namespace ObneRix.Core.Models.Responses;

/// <summary>
/// Forget is true when the reset mail was sent.
/// </summary>
public class ForgetResponse : BaseResponse
{
    [JsonPropertyName("forget")]
    public bool Forget { get; set; }
}
