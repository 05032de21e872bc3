namespace ObneRix.Core.Models;

/// <summary>
/// The signed-in account as stored in user_state.json: the token and login flag, and the account
/// details taken from the last session.
/// </summary>
public class UserState
{
    public bool IsLoggedIn { get; set; }
    public string Token { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string VipExpiry { get; set; } = string.Empty;
    public bool IsOauth { get; set; }
    public bool IsActive { get; set; }
    public bool IsVip { get; set; }
    public int VipLevel { get; set; }
    public string[] SupportRegion { get; set; } = [];
    public string Region { get; set; } = string.Empty;
}
