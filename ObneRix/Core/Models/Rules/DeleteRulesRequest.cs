using System.Text.Json.Serialization;

namespace ObneRix.Core.Models.Rules;

/// <summary>
/// Removes the rules with these ids from the account.
/// </summary>
public class DeleteRulesRequest
{
    [JsonPropertyName("rules")]
    public List<int> Rules { get; set; } = [];
}
