using System;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using ObneRix.Desktop.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;

namespace ObneRix.Desktop.Views;

public partial class ChangePasswordDialog : Window
{
    public ChangePasswordDialog()
    {
        InitializeComponent();
        DataContext = App.Services.GetService<ChangePasswordDialogViewModel>();
        if (DataContext is ChangePasswordDialogViewModel vm)
        {
            vm.ToplevelHashCode = GetHashCode();
            vm.RequestClose += result => Close(result);
        }

        KeyDown += OnKeyDown;
    }

    private void OnKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            var vm = DataContext as ChangePasswordDialogViewModel;
            if (vm is not { IsLoading: false }) return;
            vm.ChangePasswordCommand.Execute().Subscribe(_ => { }, _ => { });
            e.Handled = true;
        }
    }
}
