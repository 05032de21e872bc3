using System.Globalization;
using Avalonia.Data.Converters;
using Material.Icons;

namespace ObneRix.Desktop.Converts;

/// <summary>
/// The icon of a plan from its name: monthly, quarterly or yearly; any other plan gets a calendar.
/// </summary>
public class PlanNameToIconConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        var name = (value as string ?? string.Empty).ToLowerInvariant();
        if (name.Contains("month"))
            return MaterialIconKind.CalendarMonth;
        if (name.Contains("quarter"))
            return MaterialIconKind.CalendarRange;
        if (name.Contains("year") || name.Contains("annual"))
            return MaterialIconKind.CalendarStar;
        return MaterialIconKind.CalendarToday;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
