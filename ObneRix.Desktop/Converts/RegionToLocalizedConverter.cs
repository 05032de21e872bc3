using System.Globalization;
using Avalonia.Data.Converters;
using ObneRix.Core.Resx;

namespace ObneRix.Desktop.Converts;

/// <summary>
/// The display name of a region group: a region key such as "Asia" through its Region_ string, any
/// other key (e.g. "RuleEditProxyServers") through the string of that name, else the key itself.
/// </summary>
public class RegionToLocalizedConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not string key || key.Length == 0)
            return value;
        return IxtalioUI.ResourceManager.GetString("Region_" + key, IxtalioUI.Culture)
               ?? IxtalioUI.ResourceManager.GetString(key, IxtalioUI.Culture)
               ?? key;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
