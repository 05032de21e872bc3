// Stand-in for the Ursa control library (not served for Avalonia 11): only the members ObneRix uses.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Path = Avalonia.Controls.Shapes.Path;
using Avalonia.Layout;
using Avalonia.Media;

namespace Ursa.Controls;

/// <summary>
/// The window MessageBox.ShowAsync opens. Named parts, for tests: the TextBlock "MessageText",
/// the icon panel "MessageIcon" (its Tag is the MessageBoxIcon), and the buttons "OKButton",
/// "CancelButton", "YesButton", "NoButton" (only those the MessageBoxButton asks for).
/// </summary>
public sealed class MessageBoxWindow : Window
{
    private readonly NameScope _names = new();

    public MessageBoxWindow(string message, string? title, MessageBoxIcon icon, MessageBoxButton button)
    {
        NameScope.SetNameScope(this, _names);
        Title = title ?? string.Empty;
        SizeToContent = SizeToContent.WidthAndHeight;
        CanResize = false;
        ShowInTaskbar = false;
        MinWidth = 320;
        MaxWidth = 520;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        // Closing with the title bar's X: OK-only and Yes/No boxes give None, OK/Cancel gives Cancel.
        Result = button == MessageBoxButton.OKCancel ? MessageBoxResult.Cancel : MessageBoxResult.None;

        var text = Named(new TextBlock
        {
            Name = "MessageText",
            Text = message,
            TextWrapping = TextWrapping.Wrap,
            VerticalAlignment = VerticalAlignment.Center,
        });

        var body = new DockPanel { Margin = new Thickness(24, 24, 24, 16) };
        if (icon != MessageBoxIcon.None)
        {
            var glyph = Named(CreateIcon(icon));
            DockPanel.SetDock(glyph, Dock.Left);
            body.Children.Add(glyph);
        }
        body.Children.Add(text);

        var buttons = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Right,
            Spacing = 8,
            Margin = new Thickness(24, 0, 24, 20),
        };
        switch (button)
        {
            case MessageBoxButton.OK:
                buttons.Children.Add(CreateButton("OKButton", "OK", MessageBoxResult.OK, isDefault: true, isCancel: false));
                break;
            case MessageBoxButton.OKCancel:
                buttons.Children.Add(CreateButton("OKButton", "OK", MessageBoxResult.OK, isDefault: true, isCancel: false));
                buttons.Children.Add(CreateButton("CancelButton", "Cancel", MessageBoxResult.Cancel, isDefault: false, isCancel: true));
                break;
            case MessageBoxButton.YesNo:
                buttons.Children.Add(CreateButton("YesButton", "Yes", MessageBoxResult.Yes, isDefault: true, isCancel: false));
                buttons.Children.Add(CreateButton("NoButton", "No", MessageBoxResult.No, isDefault: false, isCancel: true));
                break;
        }

        var root = new DockPanel();
        DockPanel.SetDock(buttons, Dock.Bottom);
        root.Children.Add(buttons);
        root.Children.Add(body);
        Content = root;
    }

    protected override Type StyleKeyOverride => typeof(Window);

    /// <summary>The pressed button, or None/Cancel when the window was closed otherwise.</summary>
    public MessageBoxResult Result { get; private set; }

    private T Named<T>(T control) where T : Control
    {
        _names.Register(control.Name!, control);
        return control;
    }

    private Button CreateButton(string name, string text, MessageBoxResult result, bool isDefault, bool isCancel)
    {
        var button = Named(new Button
        {
            Name = name,
            Content = text,
            MinWidth = 80,
            HorizontalContentAlignment = HorizontalAlignment.Center,
            IsDefault = isDefault,
            IsCancel = isCancel,
        });
        button.Click += (_, _) =>
        {
            Result = result;
            Close();
        };
        return button;
    }

    private static Panel CreateIcon(MessageBoxIcon icon)
    {
        var color = icon switch
        {
            MessageBoxIcon.Warning => Color.FromRgb(0xFB, 0x8C, 0x00),
            MessageBoxIcon.Error => Color.FromRgb(0xE5, 0x39, 0x35),
            MessageBoxIcon.Success => Color.FromRgb(0x43, 0xA0, 0x47),
            _ => Color.FromRgb(0x1E, 0x88, 0xE5),
        };
        var panel = new Panel
        {
            Name = "MessageIcon",
            Tag = icon,
            Width = 36,
            Height = 36,
            Margin = new Thickness(0, 0, 16, 0),
            VerticalAlignment = VerticalAlignment.Top,
        };
        panel.Children.Add(new Ellipse { Fill = new SolidColorBrush(color) });

        // Drawn strokes in a 36x36 box, so no glyph depends on an installed font.
        var mark = icon switch
        {
            MessageBoxIcon.Warning => "M18,8 L18,21 M18,26.5 L18,27.5",
            MessageBoxIcon.Error => "M12,12 L24,24 M24,12 L12,24",
            MessageBoxIcon.Success => "M10,18.5 L15.5,24 L26,12.5",
            _ => "M13.5,14 C13.5,8 22.5,8 22.5,13.5 C22.5,17.5 18,17.5 18,21.5 M18,26.5 L18,27.5", // Question
        };
        panel.Children.Add(new Path
        {
            Data = Geometry.Parse(mark),
            Stroke = Brushes.White,
            StrokeThickness = 3,
            StrokeLineCap = PenLineCap.Round,
            StrokeJoin = PenLineJoin.Round,
        });
        return panel;
    }
}
