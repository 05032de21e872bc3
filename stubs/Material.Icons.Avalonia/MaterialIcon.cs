// Stand-in for Material.Icons.Avalonia (its served version needs Avalonia 12): only the members ObneRix uses.
using System.Collections.Concurrent;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Media;
using Avalonia.Metadata;
using Material.Icons;

[assembly: XmlnsDefinition("https://github.com/SKProCH/Material.Icons.Avalonia", "Material.Icons.Avalonia")]

namespace Material.Icons.Avalonia;

/// <summary>
/// Draws one Material Design icon (the path data from the Material.Icons package, a 24x24 view
/// box) scaled uniformly into the control and filled with Foreground.
/// </summary>
public class MaterialIcon : Control
{
    private const double ViewBox = 24;
    private static readonly ConcurrentDictionary<MaterialIconKind, Geometry> Geometries = new();

    public static readonly StyledProperty<MaterialIconKind> KindProperty =
        AvaloniaProperty.Register<MaterialIcon, MaterialIconKind>(nameof(Kind));

    /// <summary>Inherited like TextElement.Foreground, so an icon in a button takes its colour.</summary>
    public static readonly StyledProperty<IBrush?> ForegroundProperty =
        TextElement.ForegroundProperty.AddOwner<MaterialIcon>();

    static MaterialIcon()
    {
        AffectsRender<MaterialIcon>(KindProperty, ForegroundProperty);
    }

    public MaterialIconKind Kind
    {
        get => GetValue(KindProperty);
        set => SetValue(KindProperty, value);
    }

    public IBrush? Foreground
    {
        get => GetValue(ForegroundProperty);
        set => SetValue(ForegroundProperty, value);
    }

    // The icon's geometry in its 24x24 view box, parsed once per kind.
    private static Geometry GetGeometry(MaterialIconKind kind) =>
        Geometries.GetOrAdd(kind, k => Geometry.Parse(MaterialIconDataProvider.GetData(k)));

    // Without Width/Height the icon asks for its natural 24x24 size.
    protected override Size MeasureOverride(Size availableSize) =>
        new(Math.Min(ViewBox, availableSize.Width), Math.Min(ViewBox, availableSize.Height));

    public override void Render(DrawingContext context)
    {
        var size = Math.Min(Bounds.Width, Bounds.Height);
        if (size <= 0 || Foreground is null)
            return;

        var scale = size / ViewBox;
        var offsetX = (Bounds.Width - size) / 2;
        var offsetY = (Bounds.Height - size) / 2;
        using (context.PushTransform(Matrix.CreateScale(scale, scale) * Matrix.CreateTranslation(offsetX, offsetY)))
            context.DrawGeometry(Foreground, null, GetGeometry(Kind));
    }
}
