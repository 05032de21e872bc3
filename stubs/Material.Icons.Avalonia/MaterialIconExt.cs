// Stand-in for Material.Icons.Avalonia (its served version needs Avalonia 12): only the members ObneRix uses.
using Avalonia.Markup.Xaml;

namespace Material.Icons.Avalonia;

/// <summary><c>{materialIcons:MaterialIconExt Kind=Menu}</c>: a new MaterialIcon of that kind.</summary>
public class MaterialIconExt : MarkupExtension
{
    public MaterialIconKind Kind { get; set; }

    public override object ProvideValue(IServiceProvider serviceProvider) => new MaterialIcon { Kind = Kind };
}
