// Stand-in for the Ursa control library (not served for Avalonia 11): only the members ObneRix uses.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Threading;

namespace Ursa.Controls;

public enum MessageBoxIcon
{
    None,
    Warning,
    Error,
    Success,
    Question,
}

public enum MessageBoxButton
{
    OK,
    OKCancel,
    YesNo,
}

public enum MessageBoxResult
{
    /// <summary>The window was closed without a button (OK or Yes/No boxes).</summary>
    None,
    OK,
    Cancel,
    Yes,
    No,
}

public static class MessageBox
{
    /// <summary>
    /// Shows a <see cref="MessageBoxWindow"/> and returns the button the user pressed. The box is
    /// modal to the desktop lifetime's active window (else its MainWindow) when one is visible;
    /// otherwise it opens as a plain window. May be called from any thread.
    /// </summary>
    public static Task<MessageBoxResult> ShowAsync(
        string message,
        string? title = null,
        MessageBoxIcon icon = MessageBoxIcon.None,
        MessageBoxButton button = MessageBoxButton.OK)
    {
        if (!Dispatcher.UIThread.CheckAccess())
            return Dispatcher.UIThread.InvokeAsync(() => ShowAsync(message, title, icon, button));
        return ShowOnUiThreadAsync(message, title, icon, button);
    }

    private static async Task<MessageBoxResult> ShowOnUiThreadAsync(
        string message, string? title, MessageBoxIcon icon, MessageBoxButton button)
    {
        var window = new MessageBoxWindow(message, title, icon, button);
        var owner = FindOwner();
        if (owner is not null)
        {
            await window.ShowDialog(owner);
            return window.Result;
        }

        var closed = new TaskCompletionSource();
        window.Closed += (_, _) => closed.TrySetResult();
        window.Show();
        await closed.Task;
        return window.Result;
    }

    private static Window? FindOwner()
    {
        if (Application.Current?.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime desktop)
            return null;
        return desktop.Windows.FirstOrDefault(w => w.IsActive && w.IsVisible)
               ?? (desktop.MainWindow is { IsVisible: true } main ? main : null);
    }
}
