/*
 * Forgot-password screen: it gets its view model from the app service provider, makes Enter run
 * the view model's continue command, and disposes the view model when the view leaves the visual
 * tree.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.ReactiveUI;
using ObneRix.Desktop.ViewModels.Accounts;
using Microsoft.Extensions.DependencyInjection;

namespace ObneRix.Desktop.Views.Accounts;

/// <summary>
/// View mot du forgot password
/// </summary>
public partial class ForgotPasswordView : ReactiveUserControl<ForgotPasswordViewModel>
{
    /// <summary>
    /// Initialisation
    /// </summary>
    public ForgotPasswordView()
    {
        InitializeComponent();
        // GetService returns null when the type is not registered, and Enter then does nothing.
        DataContext = App.Services.GetService<ForgotPasswordViewModel>();
        KeyDown += OnKeyDown;
    }

    #region EVENTS

    /// <inheritdoc />
    private void OnKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key != Key.Enter)
            return;

        // Enter is ignored while a request is loading, so the command cannot be started twice.
        if (DataContext is not ForgotPasswordViewModel viewModel ||
            viewModel.IsLoading)
            return;

        if (viewModel.ContinueCommand.CanExecute(null))
        {
            viewModel.ContinueCommand.Execute(null);
        }

        // Enter is marked handled even when CanExecute is false, so it does not bubble up to
        // parent controls.
        e.Handled = true;
    }

    /// <inheritdoc />
    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
    {
        // The view model is disposed every time the view is detached.
        base.OnDetachedFromVisualTree(e);
        (DataContext as ForgotPasswordViewModel)?.Dispose();
    }

    #endregion
}
