// Stand-in for the Ursa control library (not served for Avalonia 11): only the members ObneRix uses.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace Ursa.Controls;

/// <summary>
/// Shows its content; while IsLoading is true, a dimming overlay (which also takes the input)
/// covers it with a LoadingIcon and LoadingMessage. The overlay's parts are named
/// "PART_LoadingOverlay" and "PART_LoadingMessage".
/// </summary>
public class LoadingContainer : ContentControl
{
    public static readonly StyledProperty<bool> IsLoadingProperty =
        AvaloniaProperty.Register<LoadingContainer, bool>(nameof(IsLoading));

    public static readonly StyledProperty<object?> LoadingMessageProperty =
        AvaloniaProperty.Register<LoadingContainer, object?>(nameof(LoadingMessage));

    public LoadingContainer()
    {
        Template = new FuncControlTemplate<LoadingContainer>((_, scope) =>
        {
            var content = new ContentPresenter
            {
                Name = "PART_ContentPresenter",
                [~ContentPresenter.ContentProperty] = new TemplateBinding(ContentProperty),
                [~ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentTemplateProperty),
                [~ContentPresenter.PaddingProperty] = new TemplateBinding(PaddingProperty),
                [~ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(HorizontalContentAlignmentProperty),
                [~ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(VerticalContentAlignmentProperty),
            };

            var message = new ContentPresenter
            {
                Name = "PART_LoadingMessage",
                HorizontalAlignment = HorizontalAlignment.Center,
                [~ContentPresenter.ContentProperty] = new TemplateBinding(LoadingMessageProperty),
            };

            var card = new Border
            {
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(24, 16),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Child = new StackPanel
                {
                    Spacing = 12,
                    Children = { new LoadingIcon { HorizontalAlignment = HorizontalAlignment.Center }, message },
                },
            };
            card.Bind(Border.BackgroundProperty, card.GetResourceObservable("SystemControlBackgroundAltHighBrush"));

            var overlay = new Border
            {
                Name = "PART_LoadingOverlay",
                Background = new SolidColorBrush(Color.FromArgb(0x66, 0x80, 0x80, 0x80)),
                Child = card,
                [~IsVisibleProperty] = new TemplateBinding(IsLoadingProperty),
            };
            scope.Register(overlay.Name, overlay);
            scope.Register(message.Name, message);

            return new Panel { Children = { content, overlay } };
        });
    }

    public bool IsLoading
    {
        get => GetValue(IsLoadingProperty);
        set => SetValue(IsLoadingProperty, value);
    }

    public object? LoadingMessage
    {
        get => GetValue(LoadingMessageProperty);
        set => SetValue(LoadingMessageProperty, value);
    }
}
