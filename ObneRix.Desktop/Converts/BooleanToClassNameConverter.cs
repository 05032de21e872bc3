using System.Globalization;
using Avalonia.Data.Converters;

namespace ObneRix.Desktop.Converts;

/// <summary>
/// The converter parameter (a class name) for true, an empty string otherwise.
/// </summary>
public class BooleanToClassNameConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is true ? parameter as string ?? string.Empty : string.Empty;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
