using Avalonia.Controls;

namespace ObneRix.Desktop.Controls;

/// <summary>
/// Place of the animated logo. The animation art is not in this repository, so it draws nothing
/// and only keeps the size the views give it.
/// </summary>
public class AnimatedSvgView : Control
{
}
