using System.Globalization;
using Avalonia.Data.Converters;
using ObneRix.Desktop.ViewModels;

namespace ObneRix.Desktop.Converts;

/// <summary>
/// The price of a plan per month: its price over its months, with two decimals.
/// </summary>
public class PlanToMonthlyPriceConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not PlanItemViewModel { Plan: var plan })
            return string.Empty;
        var monthly = plan.Months > 0 ? plan.Price / plan.Months : plan.Price;
        return monthly.ToString("0.00", culture);
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
