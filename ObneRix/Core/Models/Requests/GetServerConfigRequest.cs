using System.Text.Json.Serialization;

namespace ObneRix.Core.Models.Requests;

public class GetServerConfigRequest
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("ip")]
    public string? Ip { get; set; }
}
