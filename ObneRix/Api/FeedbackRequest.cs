using System.Text.Json.Serialization;

namespace ObneRix.Api;

/// <summary>
/// Body of a single feedback message.
/// </summary>
public class FeedbackRequest
{
    [JsonPropertyName("message")]
    public string Message { get; set; } = default!;
}
