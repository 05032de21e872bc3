// Stand-in for the Ursa/Semi themes (not served for Avalonia 11): only the resources ObneRix's views use.
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace Ursa.Themes.Semi;

/// <summary>
/// Add after FluentTheme in Application.Styles (xmlns https://irihi.tech/ursa/themes/semi):
/// it defines the control themes the views name: BorderlessIconButton, GhostButton, Separator.
/// </summary>
public class SemiTheme : Styles
{
    public SemiTheme() => AvaloniaXamlLoader.Load(this);
}
