using ObneRix.Core.Handlers;

namespace ObneRix.Core.Models;

/// <summary>
/// One outbound of the profile as shown in the server list, with its last measured delay.
/// </summary>
public class GroupItem
{
    public string Tag { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public long UrlTestTime { get; set; }
    public int UrlTestDelay { get; set; }

    public ClashProxyModel ToClashProxyModel()
    {
        return new ClashProxyModel { Name = Tag, Type = Type };
    }
}
