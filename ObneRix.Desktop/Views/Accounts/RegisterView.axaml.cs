/*
 * Hosts the registration form: the view model comes from the app's service container as
 * DataContext, and pressing Enter runs its register command unless it is loading.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using ObneRix.Desktop.ViewModels.Accounts;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;

namespace ObneRix.Desktop.Views.Accounts;

public partial class RegisterView : UserControl, IViewFor<RegisterViewModel>
{
    public static readonly AvaloniaProperty
        ViewModelProperty = AvaloniaProperty.Register<RegisterView, RegisterViewModel>(nameof(ViewModel));

    public RegisterView()
    {
        InitializeComponent();
        // GetService returns null when nothing is registered; the Enter handler then does nothing,
        // because the pattern match fails.
        DataContext = App.Services.GetService<RegisterViewModel>();
        KeyDown += OnKeyDown;
    }

    private void OnKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
            if (DataContext is RegisterViewModel vm && !vm.IsLoading)
            {
                if (vm.RegisterCommand.CanExecute(null)) vm.RegisterCommand.Execute(null);
                // Enter is consumed whenever a non-loading view model exists, even if the command
                // could not execute.
                e.Handled = true;
            }
    }

    public RegisterViewModel ViewModel
    {
        get => (RegisterViewModel)GetValue(ViewModelProperty)!;
        set => SetValue(ViewModelProperty, value);
    }

    object? IViewFor.ViewModel
    {
        get => ViewModel;
        // Casting rejects any other type with an InvalidCastException.
        set => ViewModel = (RegisterViewModel)value!;
    }
}
