using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;

namespace ObneRix.Desktop.Controls;

/// <summary>
/// The flag of a country. The flag art is not in this repository: a blank frame of the flag's size
/// with the country code in it stands in its place.
/// </summary>
public class FlagView : Border
{
    public static readonly StyledProperty<string?> CountryCodeProperty =
        AvaloniaProperty.Register<FlagView, string?>(nameof(CountryCode));

    public static readonly StyledProperty<double> FlagWidthProperty =
        AvaloniaProperty.Register<FlagView, double>(nameof(FlagWidth), 20);

    public static readonly StyledProperty<double> FlagHeightProperty =
        AvaloniaProperty.Register<FlagView, double>(nameof(FlagHeight), 15);

    private readonly TextBlock _code = new()
    {
        FontSize = 8,
        HorizontalAlignment = HorizontalAlignment.Center,
        VerticalAlignment = VerticalAlignment.Center
    };

    public string? CountryCode
    {
        get => GetValue(CountryCodeProperty);
        set => SetValue(CountryCodeProperty, value);
    }

    public double FlagWidth
    {
        get => GetValue(FlagWidthProperty);
        set => SetValue(FlagWidthProperty, value);
    }

    public double FlagHeight
    {
        get => GetValue(FlagHeightProperty);
        set => SetValue(FlagHeightProperty, value);
    }

    public FlagView()
    {
        BorderThickness = new Thickness(1);
        BorderBrush = Brushes.Gray;
        CornerRadius = new CornerRadius(2);
        Child = _code;
        Width = FlagWidth;
        Height = FlagHeight;
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);
        if (change.Property == CountryCodeProperty)
            _code.Text = CountryCode?.ToUpperInvariant();
        else if (change.Property == FlagWidthProperty)
            Width = FlagWidth;
        else if (change.Property == FlagHeightProperty)
            Height = FlagHeight;
    }
}
