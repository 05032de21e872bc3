using System.Text.Json.Serialization;

namespace ObneRix.Core.Models;

/// <summary>
/// The account as the session endpoint describes it.
/// </summary>
public class UserInfo
{
    [JsonPropertyName("email")]
    public string? Email { get; set; }

    [JsonPropertyName("expiry_time")]
    public string? ExpiryTime { get; set; }

    [JsonPropertyName("is_auth")]
    public bool IsAuth { get; set; }

    [JsonPropertyName("is_active")]
    public bool IsActive { get; set; }

    [JsonPropertyName("is_vip")]
    public bool IsVip { get; set; }

    [JsonPropertyName("vip_level")]
    public int VipLevel { get; set; }

    [JsonPropertyName("support_region")]
    public List<string> SupportRegion { get; set; } = [];
}
