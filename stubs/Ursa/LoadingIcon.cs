// Stand-in for the Ursa control library (not served for Avalonia 11): only the members ObneRix uses.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;

namespace Ursa.Controls;

/// <summary>A spinning arc in the theme's accent colour; 32x32 unless sized.</summary>
public class LoadingIcon : Control
{
    private readonly DispatcherTimer _timer = new() { Interval = TimeSpan.FromMilliseconds(33) };
    private double _angle;

    public LoadingIcon()
    {
        _timer.Tick += (_, _) =>
        {
            if (!IsEffectivelyVisible)
                return;
            _angle = (_angle + 12) % 360;
            InvalidateVisual();
        };
    }

    protected override Size MeasureOverride(Size availableSize) =>
        new(Math.Min(32, availableSize.Width), Math.Min(32, availableSize.Height));

    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
    {
        base.OnAttachedToVisualTree(e);
        _timer.Start();
    }

    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
    {
        _timer.Stop();
        base.OnDetachedFromVisualTree(e);
    }

    public override void Render(DrawingContext context)
    {
        var size = Math.Min(Bounds.Width, Bounds.Height);
        if (size <= 0)
            return;

        var thickness = Math.Max(2, size / 10);
        var radius = (size - thickness) / 2;
        var center = new Point(Bounds.Width / 2, Bounds.Height / 2);
        var geometry = new StreamGeometry();
        using (var g = geometry.Open())
        {
            g.BeginFigure(PointOnCircle(center, radius, _angle), false);
            g.ArcTo(PointOnCircle(center, radius, _angle + 270), new Size(radius, radius), 0, true, SweepDirection.Clockwise);
            g.EndFigure(false);
        }

        var color = this.TryFindResource("SystemAccentColor", ActualThemeVariant, out var value) && value is Color c
            ? c
            : Colors.DodgerBlue;
        context.DrawGeometry(null, new Pen(new SolidColorBrush(color), thickness, lineCap: PenLineCap.Round), geometry);
    }

    private static Point PointOnCircle(Point center, double radius, double degrees)
    {
        var radians = degrees * Math.PI / 180;
        return new Point(center.X + radius * Math.Cos(radians), center.Y + radius * Math.Sin(radians));
    }
}
