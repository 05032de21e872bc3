/*
 * Window whose view model comes from the app's service container; it closes with the result the
 * view model raises, sets up its border once loaded, and runs the bind command on Enter.
 */
using System;
using Avalonia.Controls;
using ObneRix.Desktop.Services;
using ObneRix.Desktop.ViewModels.Accounts;
using Microsoft.Extensions.DependencyInjection;

namespace ObneRix.Desktop.Views;

/// <summary>
/// 绑定邮箱对话框
/// </summary>
public partial class BindEmailDialog : Window
{
    public BindEmailDialog()
    {
        InitializeComponent();

        DataContext = App.Services.GetService<BindEmailDialogViewModel>();
        // If the lookup returns null, no close handler is attached.
        if(DataContext is BindEmailDialogViewModel vm) vm.RequestClose += result => Close(result);

        Loaded += (s, e) => WindowCompatibilityHelper.SetupWindowBorderForCompatibility(this, "WindowBorder");
        
        KeyDown += OnKeyDown;
    }
    
    /// <summary>
    /// 键盘事件处理
    /// </summary>
    private void OnKeyDown(object? sender, Avalonia.Input.KeyEventArgs e)
    {
        if(e.Key == Avalonia.Input.Key.Enter && DataContext is BindEmailDialogViewModel vm && !vm.IsLoading)
        {
            // Execute returns a cold observable, so subscribing is what runs it; the empty error
            // handler keeps failures from being rethrown here.
            vm.BindEmailCommand.Execute().Subscribe(_ => { }, _ => { });
            e.Handled = true;
        }
    }
}
