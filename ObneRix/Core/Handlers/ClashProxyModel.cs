namespace ObneRix.Core.Handlers;

/// <summary>
/// A proxy of the core's clash API: its name (the outbound tag) and type.
/// </summary>
public class ClashProxyModel
{
    public string? Name { get; set; }
    public string? Type { get; set; }
}
