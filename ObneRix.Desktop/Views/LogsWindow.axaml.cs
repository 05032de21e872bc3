/*
 * When opened, initializes the LogsViewModel, then scrolls to the end on each log content change
 * while auto-scroll is on; closing disposes the view model.
 */
using System;
using System.Reactive.Linq;
using Avalonia.Controls;
using ObneRix.Desktop.ViewModels;
using ReactiveUI;
using Serilog;

namespace ObneRix.Desktop.Views;

public partial class LogsWindow : Window
{
    public LogsWindow()
    {
        InitializeComponent();

        // The handler is async void, so its errors are caught and logged here.
        Opened += async (s, e) =>
        {
            try
            {
                // Without a LogsViewModel DataContext, opening does nothing.
                if (DataContext is LogsViewModel vm)
                {
                    await vm.InitializeAsync();

                    // AutoScroll is read at each change, so toggling it needs no resubscription.
                    vm.WhenAnyValue(x => x.LogContent)
                        .Where(_ => vm.AutoScroll)
                        .Subscribe(_ =>
                        {
                            // Авто-прокрутка к концу логов
                            this.FindControl<ScrollViewer>("LogScrollViewer")?.ScrollToEnd();
                        });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error in LogsWindow Opened handler");
            }
        };

        Closing += (s, e) =>
        {
            // Освобождаем ресурсы ViewModel
            if (DataContext is LogsViewModel vm)
            {
                vm.Dispose();
            }
        };
    }
}
