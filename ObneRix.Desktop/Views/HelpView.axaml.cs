/*
 * Code-behind for a help view whose feedback click handler opens a modal feedback dialog over the
 * hosting window, logging any exception rather than letting it escape the async void handler.
 */
using System;
using Avalonia.Controls;
using Avalonia.ReactiveUI;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.VisualTree;
using ObneRix.Desktop.ViewModels;
using Serilog;

namespace ObneRix.Desktop.Views;

public partial class HelpView : ReactiveUserControl<HelpViewModel>
{
    public HelpView()
    {
        InitializeComponent();
    }

    private async void OnFeedbackClick(object sender, RoutedEventArgs e)
    {
        try
        {
            var dialog = new FeedbackDialog();
            // When the view's root is not a Window, no dialog is shown and the click does nothing.
            if (VisualRoot is Window parentWindow)
            {
                await dialog.ShowDialog<bool>(parentWindow);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error in OnFeedbackClick");
        }
    }
}
