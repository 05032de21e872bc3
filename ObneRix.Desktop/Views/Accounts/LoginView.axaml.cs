/*
 * Shows the login form with a view model taken from the app's service container, and submits the
 * login when Enter is pressed, unless a login is already running.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using ObneRix.Desktop.ViewModels.Accounts;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;
using System.Reactive;

namespace ObneRix.Desktop.Views.Accounts;

public partial class LoginView : UserControl, IViewFor<LoginViewModel>
{
    public static readonly AvaloniaProperty ViewModelProperty =
        AvaloniaProperty.Register<LoginView, LoginViewModel?>(nameof(ViewModel));

    public LoginView()
    {
        InitializeComponent();
        // If no LoginViewModel is registered, DataContext is null and the Enter handler does
        // nothing.
        DataContext = App.Services.GetService<LoginViewModel>()!;
        KeyDown += OnKeyDown;
    }

    private void OnKeyDown(object? sender, KeyEventArgs e)
    {
        // Reads DataContext, not the ViewModel property, which is a separate value.
        if (e.Key == Key.Enter && DataContext is LoginViewModel vm && !vm.IsLoading)
        {
            // ReactiveCommand's Execute runs nothing until subscribed, so Subscribe starts the
            // login.
            vm.LoginCommand.Execute(Unit.Default).Subscribe();
            e.Handled = true;
        }
    }

    public LoginViewModel? ViewModel
    {
        get => (LoginViewModel?)GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    object? IViewFor.ViewModel
    {
        get => ViewModel;
        set => ViewModel = (LoginViewModel?)value;
    }
}
