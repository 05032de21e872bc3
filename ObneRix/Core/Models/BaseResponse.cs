using System.Text.Json.Serialization;

namespace ObneRix.Core.Models;

/// <summary>
/// Every answer of the API carries an error object; code 0 means success.
/// </summary>
public class BaseResponse
{
    [JsonPropertyName("error")]
    public ErrorInfo? Error { get; set; }
}

public class ErrorInfo
{
    [JsonPropertyName("code")]
    public int Code { get; set; }

    [JsonPropertyName("message")]
    public string? Message { get; set; }
}
