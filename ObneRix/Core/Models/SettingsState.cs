namespace ObneRix.Core.Models;

/// <summary>
/// User preferences as stored in settings_state.json. An empty Region means automatic.
/// </summary>
public class SettingsState
{
    public string ThemeMode { get; set; } = string.Empty;
    public bool LaunchAtLogin { get; set; }
    public string Language { get; set; } = string.Empty;
    public bool NotificationsEnabled { get; set; } = true;
    public string Region { get; set; } = string.Empty;
    public long UpdateAt { get; set; }
    public long CheckUpdateAt { get; set; }
}
