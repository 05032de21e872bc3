namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// One step of the header's breadcrumb: the screen's title and its route; only earlier steps are
/// clickable.
/// </summary>
public class BreadcrumbItem
{
    public string Title { get; set; } = string.Empty;
    public string Route { get; set; } = string.Empty;
    public bool IsClickable { get; set; }
}
