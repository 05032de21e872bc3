using System.Globalization;
using Avalonia.Data.Converters;
using ObneRix.Core.Resx;

namespace ObneRix.Desktop.Converts;

/// <summary>
/// The display text of a rule's outbound: "direct" and "reject" in the current language, any other
/// value (a node tag or an already translated text) as it is.
/// </summary>
public class OutboundToLocalizedConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return (value as string)?.ToLowerInvariant() switch
        {
            "direct" => IxtalioUI.RuleEditDirect,
            "reject" => IxtalioUI.RuleEditReject,
            _ => value
        };
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
