using System.Globalization;
using Avalonia.Data.Converters;

namespace ObneRix.Desktop.Converts;

/// <summary>
/// True when the enum value's name equals the converter parameter.
/// </summary>
public class EnumToBooleanConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value != null && string.Equals(value.ToString(), parameter as string, StringComparison.OrdinalIgnoreCase);
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
