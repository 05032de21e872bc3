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

/// <summary>
/// A chosen rule set: the catalog entry with the outbound its traffic takes and its place in the list.
/// </summary>
public class MyRuleItem : RuleSetInfo
{
    [JsonPropertyName("outbound")]
    public string Outbound { get; set; } = string.Empty;

    [JsonPropertyName("display_order")]
    public int DisplayOrder { get; set; }
}
