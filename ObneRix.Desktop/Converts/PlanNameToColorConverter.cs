using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace ObneRix.Desktop.Converts;

/// <summary>
/// The colour of a plan from its name: monthly, quarterly or yearly; any other plan is grey.
/// </summary>
public class PlanNameToColorConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        var name = (value as string ?? string.Empty).ToLowerInvariant();
        if (name.Contains("month"))
            return new SolidColorBrush(Color.Parse("#FF3B82F6"));
        if (name.Contains("quarter"))
            return new SolidColorBrush(Color.Parse("#FF8B5CF6"));
        if (name.Contains("year") || name.Contains("annual"))
            return new SolidColorBrush(Color.Parse("#FFF59E0B"));
        return new SolidColorBrush(Color.Parse("#FF9CA3AF"));
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
