using System.Text.Json.Serialization;

namespace ObneRix.Core.Models.Rules;

/// <summary>
/// Adds or changes the listed rules of the account.
/// </summary>
public class RuleSetUpdateRequest
{
    [JsonPropertyName("rule_set")]
    public List<RuleUpdateItem> RuleSet { get; set; } = [];
}

public class RuleUpdateItem
{
    [JsonPropertyName("rule_id")]
    public int RuleId { get; set; }

    [JsonPropertyName("outbound")]
    public string Outbound { get; set; } = string.Empty;

    [JsonPropertyName("display_order")]
    public int DisplayOrder { get; set; }
}
