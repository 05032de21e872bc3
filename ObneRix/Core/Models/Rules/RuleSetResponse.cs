using System.Text.Json.Serialization;

namespace ObneRix.Core.Models.Rules;

/// <summary>
/// One page of the geosite or geoip rule sets, with the count of all matches.
/// </summary>
public class RuleSetResponse : BaseResponse
{
    [JsonPropertyName("rule_set")]
    public List<RuleSetInfo> RuleSet { get; set; } = [];

    [JsonPropertyName("total")]
    public int Total { get; set; }
}

public class RuleSetInfo
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("img")]
    public string? Img { get; set; }

    [JsonPropertyName("hash")]
    public string? Hash { get; set; }

    [JsonPropertyName("url")]
    public string? Url { get; set; }
}
