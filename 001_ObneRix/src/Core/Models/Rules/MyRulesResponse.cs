using System.Text.Json.Serialization;

namespace ObneRix.Core.Models.Rules;

/// <summary>
/// The rules the account has chosen, in their order.
/// </summary>
public class MyRulesResponse : BaseResponse
{
    [JsonPropertyName("rule_set")]
    public List<MyRuleItem>? RuleSet { get; set; }
}

public class MyRuleItem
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

    [JsonPropertyName("outbound")]
    public string Outbound { get; set; } = string.Empty;

    [JsonPropertyName("display_order")]
    public int DisplayOrder { get; set; }
}
