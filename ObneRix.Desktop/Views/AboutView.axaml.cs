/*
 * Hidden gesture on an about panel: pressing the version row seven times, each press within two
 * seconds of the one before, opens a log viewer window. The constructor resolves the view model
 * from the app's service container and hooks the press handler. The handler counts presses and,
 * once the count is reached, resets it and awaits the opening step. That step starts log watching,
 * then shows the window owned by the enclosing window when there is one.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.ReactiveUI;
using ObneRix.Desktop.ViewModels;
using ObneRix.Desktop.Views;
using Microsoft.Extensions.DependencyInjection;

namespace ObneRix.Desktop.Views
{
    public partial class AboutView : ReactiveUserControl<AboutViewModel>
    {
        private int _clickCount = 0;
        private DateTime _lastClickTime = DateTime.MinValue;
        private const int RequiredClicks = 7;
        private const int ClickTimeoutMs = 2000;

        public AboutView()
        {
            InitializeComponent();
            DataContext = App.Services.GetService<AboutViewModel>();

            var versionRow = this.FindControl<Grid>("VersionRow");
            if (versionRow != null)
            {
                versionRow.PointerPressed += OnVersionRowClicked;
            }
        }

        private async void OnVersionRowClicked(object? sender, PointerPressedEventArgs e)
        {
            try
            {
                var now = DateTime.Now;
                // A gap over ClickTimeoutMs restarts the count; the initial MinValue makes the
                // very first press start from zero.
                if ((now - _lastClickTime).TotalMilliseconds > ClickTimeoutMs)
                {
                    _clickCount = 0;
                }

                _clickCount++;
                _lastClickTime = now;

                if (_clickCount >= RequiredClicks)
                {
                    // Reset before awaiting, so another seven presses are needed for a second
                    // window.
                    _clickCount = 0;
                    await OpenLogViewerAsync();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error in OnVersionRowClicked");
            }
        }

        private async Task OpenLogViewerAsync()
        {
            try
            {
                var logViewer = new LogViewerWindow();
                
                // Watching starts only when the window's DataContext is a LogViewerViewModel.
                if (logViewer.DataContext is LogViewerViewModel vm)
                {
                    await vm.StartWatchingAsync();
                }

                // Falls back to an unowned window when this view is not hosted in a Window.
                if (TopLevel.GetTopLevel(this) is Window mainWindow)
                {
                    logViewer.Show(mainWindow);
                }
                else
                {
                    logViewer.Show();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Failed to open Log Viewer window");
            }
        }
    }
}
