/*
 * Code-behind for an account settings panel that opens modal dialogs for password change, email
 * binding, password recovery and account deletion, each parented to the window that hosts the
 * view. The view model comes from the app service container and becomes the DataContext, and a
 * successful password change or in-app deletion calls its ClearUserState. Every handler is async
 * void, so each wraps its body in try/catch and logs failures with Serilog instead of letting them
 * escape.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.ReactiveUI;
using ObneRix.Core.Common;
using ObneRix.Desktop.ViewModels;
using ObneRix.Store;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using System;

namespace ObneRix.Desktop.Views;

using Utils = ObneRix.Core.Common.Utils;

public partial class AccountSettingsView : ReactiveUserControl<AccountSettingsViewModel>
{
    public AccountSettingsView()
    {
        InitializeComponent();
        // If the view model is not registered, DataContext ends up null despite the null-forgiving
        // operator, and the later type-pattern checks skip ClearUserState.
        DataContext = App.Services.GetService<AccountSettingsViewModel>()!;
    }

    private async void OnChangePasswordClick(object? sender, RoutedEventArgs e)
    {
        try
        {
            var dialog = new ChangePasswordDialog();
            // VisualRoot is a Window only once the view is attached to one; otherwise no dialog
            // opens and the click does nothing.
            var window = VisualRoot as Window;
            if (window != null)
            {
                var result = await dialog.ShowDialog<bool>(window);
                // A dialog closed without setting a result yields false, so user state is cleared
                // only on confirmed success.
                if (result && DataContext is AccountSettingsViewModel viewModel)
                {
                    await viewModel.ClearUserState();
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error in OnChangePasswordClick");
        }
    }

    private async void OnBindEmailClick(object? sender, RoutedEventArgs e)
    {
        try
        {
            var dialog = new BindEmailDialog();
            var window = VisualRoot as Window;
            if (window != null)
            {
                await dialog.ShowDialog<bool>(window);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error in OnBindEmailClick");
        }
    }

    private async void OnForgotPasswordClick(object? sender, RoutedEventArgs e)
    {
        try
        {
            var dialog = new ForgotPasswordDialog();
            var window = VisualRoot as Window;
            if (window != null)
            {
                await dialog.ShowDialog<bool>(window);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error in OnForgotPasswordClick");
        }
    }

    private async void OnDeleteAccountClick(object? sender, RoutedEventArgs e)
    {
        try
        {
            var appStore = App.Services.GetService<AppStore>();
            if (appStore == null || !appStore.UserState.IsLoggedIn)
            {
                Log.Error("User is not logged in, cannot delete account.");
                return;
            }
            // OAuth accounts are deleted through a browser page with the escaped session token in
            // the query string, and local user state is left untouched here.
            if (appStore.UserState.IsOauth)
            {
                var url = $"https://api.vpn-service.example/account/delete?token={Uri.EscapeDataString(appStore.UserState.Token)}";
                Utils.OpenUrl(url);
                return;
            }
            var dialog = new DeleteAccountDialog();
            var window = VisualRoot as Window;
            if (window != null)
            {
                var result = await dialog.ShowDialog<bool>(window);
                if (result && DataContext is AccountSettingsViewModel viewModel)
                {
                    await viewModel.ClearUserState();
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error in OnDeleteAccountClick");
        }
    }
}
