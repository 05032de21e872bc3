using Avalonia.Controls;
using Avalonia.Threading;
using Serilog;

namespace ObneRix.Desktop.Services;

/// <summary>
/// Receives the WM_COPYDATA text a second launch sends to the main window's handle
/// (WindowHandleHelper.SendMessageToExistingInstance) and brings the window to the front. Window
/// messages exist only on Windows; elsewhere the single-instance pipe does this alone.
/// </summary>
public class WindowMessageListener
{
    public void StartListening(Window window)
    {
        if (OperatingSystem.IsWindows())
            Win32Properties.AddWndProcHookCallback(window, WndProc);
    }

    public void StopListening(Window window)
    {
        if (OperatingSystem.IsWindows())
            Win32Properties.RemoveWndProcHookCallback(window, WndProc);
    }

    private IntPtr WndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        var message = UnsafeNative.GetMessage((int)msg, lParam);
        if (message != null)
        {
            handled = true;
            Log.Information("Window message from another instance: {Message}", message);
            Dispatcher.UIThread.Post(() =>
            {
                var window = (Avalonia.Application.Current?.ApplicationLifetime as Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime)?.MainWindow;
                window?.Show();
                window?.Activate();
            });
        }
        return IntPtr.Zero;
    }
}
