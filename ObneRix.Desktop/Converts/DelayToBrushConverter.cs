using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace ObneRix.Desktop.Converts;

/// <summary>
/// The colour of a node's delay in milliseconds: grey when not measured (0 or less), green when
/// fast, orange when medium, red when slow.
/// </summary>
public class DelayToBrushConverter : IValueConverter
{
    private const int FastDelay = 200;
    private const int MediumDelay = 500;

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is int delay && delay > 0
            ? delay <= FastDelay ? Brushes.Green : delay <= MediumDelay ? Brushes.Orange : Brushes.Red
            : Brushes.Gray;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
