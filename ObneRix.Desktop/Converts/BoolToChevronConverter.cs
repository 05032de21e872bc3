using System.Globalization;
using Avalonia.Data.Converters;
using Material.Icons;

namespace ObneRix.Desktop.Converts;

/// <summary>
/// The chevron icon of an expander: up when expanded, down when collapsed.
/// </summary>
public class BoolToChevronConverter : IValueConverter
{
    public static readonly BoolToChevronConverter Instance = new();

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is true ? MaterialIconKind.ChevronUp : MaterialIconKind.ChevronDown;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
