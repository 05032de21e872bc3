// Stand-in for the Ursa control library (not served for Avalonia 11): only the members ObneRix uses.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Media;
using Avalonia.Styling;
using Path = Avalonia.Controls.Shapes.Path;

namespace Ursa.Controls;

public enum ThemeSelectorMode
{
    /// <summary>Clicking the button changes Application.RequestedThemeVariant.</summary>
    Controller,
}

/// <summary>
/// A Button (Button's look) that switches Application.RequestedThemeVariant on each click:
/// Light -> Dark -> Light, or Light -> Dark -> Default (follow the system) -> Light when
/// IsThreeState is true. Its glyph shows the current choice: a sun, a moon, or a half ring.
/// </summary>
public class ThemeToggleButton : Button
{
    private const string SunData = "M12,7A5,5 0 1,1 12,17A5,5 0 1,1 12,7Z M11,1H13V4H11Z M11,20H13V23H11Z M1,11H4V13H1Z M20,11H23V13H20Z";
    private const string MoonData = "M12,3A9,9 0 1,0 21,12A7,7 0 1,1 12,3Z";
    private const string SystemData = "M12,2A10,10 0 1,1 12,22A10,10 0 1,1 12,2Z M12,4A8,8 0 1,0 12,20A8,8 0 1,0 12,4Z M12,4A8,8 0 0,0 12,20Z";

    public static readonly StyledProperty<bool> IsThreeStateProperty =
        AvaloniaProperty.Register<ThemeToggleButton, bool>(nameof(IsThreeState));

    public static readonly StyledProperty<ThemeSelectorMode> ModeProperty =
        AvaloniaProperty.Register<ThemeToggleButton, ThemeSelectorMode>(nameof(Mode));

    private readonly Path _glyph = new() { Width = 16, Height = 16, Stretch = Stretch.Uniform };

    public ThemeToggleButton()
    {
        _glyph[!Shape.FillProperty] = this[!ForegroundProperty];
        Content = _glyph;
        ActualThemeVariantChanged += (_, _) => UpdateGlyph();
        UpdateGlyph();
    }

    protected override Type StyleKeyOverride => typeof(Button);

    public bool IsThreeState
    {
        get => GetValue(IsThreeStateProperty);
        set => SetValue(IsThreeStateProperty, value);
    }

    public ThemeSelectorMode Mode
    {
        get => GetValue(ModeProperty);
        set => SetValue(ModeProperty, value);
    }

    protected override void OnClick()
    {
        base.OnClick();
        if (Application.Current is not { } app)
            return;
        var current = app.RequestedThemeVariant;
        app.RequestedThemeVariant =
            current == ThemeVariant.Light ? ThemeVariant.Dark
            : current == ThemeVariant.Dark && IsThreeState ? ThemeVariant.Default
            : current == ThemeVariant.Dark ? ThemeVariant.Light
            : ThemeVariant.Light; // from Default (or unset)
        UpdateGlyph();
    }

    private void UpdateGlyph()
    {
        var requested = Application.Current?.RequestedThemeVariant;
        _glyph.Data = Geometry.Parse(
            requested == ThemeVariant.Dark ? MoonData
            : requested == ThemeVariant.Light ? SunData
            : SystemData);
    }
}
