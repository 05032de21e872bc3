using System.Text.Json.Serialization;

namespace ObneRix.Core.Models.Responses;

/// <summary>
/// The subscription plans on sale.
/// </summary>
public class PlanListResponse : BaseResponse
{
    [JsonPropertyName("plans")]
    public List<PlanItem> Plans { get; set; } = [];
}

public class PlanItem
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string? Description { get; set; }

    [JsonPropertyName("badge")]
    public string? Badge { get; set; }

    [JsonPropertyName("price")]
    public decimal Price { get; set; }

    [JsonPropertyName("months")]
    public int Months { get; set; }
}
