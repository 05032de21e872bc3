using System.Globalization;
using Avalonia.Data.Converters;

namespace ObneRix.Desktop.Converts;

/// <summary>
/// True becomes false and false becomes true.
/// </summary>
public class InverseBooleanConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is not true;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
