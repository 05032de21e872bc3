/*
 * Runs the log viewer's lifecycle: on load it awaits the bound view model's initialization, then
 * scrolls to the bottom whenever the log text changes while auto-scroll is on; on unload it
 * disposes that view model.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.ReactiveUI;
using System.Reactive.Linq;
using ReactiveUI;
using ObneRix.Desktop.ViewModels;
using Serilog;

namespace ObneRix.Desktop.Views;

public partial class LogsView : ReactiveUserControl<LogsViewModel>
{
    public LogsView()
    {
        InitializeComponent();

        // Initialize ViewModel and subscribe to log changes
        this.Loaded += async (s, e) =>
        {
            try
            {
                if (DataContext is LogsViewModel vm)
                {
                    // Awaited first, so a failed initialization skips the scroll subscription
                    // below.
                    await vm.InitializeAsync();

                    // Subscribe to log changes for auto-scroll
                    vm.WhenAnyValue(x => x.LogContent)
                      .Where(_ => vm.AutoScroll)
                      .Subscribe(_ =>
                      {
                          var scrollViewer = this.FindControl<ScrollViewer>("LogScrollViewer");
                          scrollViewer?.ScrollToEnd();
                      });
                }
            }
            catch (System.Exception ex)
            {
                // The Loaded handler is an async lambda, so errors are logged here rather than
                // left to escape it.
                Log.Error(ex, "Error in LogsView Loaded handler");
            }
        };

        // Cleanup when view is unloaded
        this.Unloaded += (s, e) =>
        {
            if (DataContext is LogsViewModel vm)
            {
                vm.Dispose();
            }
        };
    }
}
