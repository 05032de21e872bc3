using System.Globalization;
using Avalonia.Data.Converters;
using ObneRix.Core.Resx;

namespace ObneRix.Desktop.Converts;

/// <summary>
/// The display name of a region key: IxtalioUI's Region_{key} (Asia, Europe, ...), else the
/// IxtalioUI string named by the key itself, else the key.
/// </summary>
public class RegionToLocalizedConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not string key || key.Length == 0)
            return string.Empty;
        return IxtalioUI.ResourceManager.GetString($"Region_{key}", IxtalioUI.Culture)
               ?? IxtalioUI.ResourceManager.GetString(key, IxtalioUI.Culture)
               ?? key;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
