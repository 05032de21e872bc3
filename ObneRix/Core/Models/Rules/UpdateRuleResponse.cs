using System.Text.Json.Serialization;

namespace ObneRix.Core.Models.Rules;

/// <summary>
/// Ok is true when the whole batch was applied.
/// </summary>
public class UpdateRuleResponse : BaseResponse
{
    [JsonPropertyName("ok")]
    public bool Ok { get; set; }
}
