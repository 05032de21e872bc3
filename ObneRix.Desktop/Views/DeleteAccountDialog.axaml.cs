/*
 * Avalonia window that confirms account deletion: it takes its view model from the app's service
 * container, closes with the result the view model raises, and lets Enter run the current step's
 * command.
 */
using System;
using System.Reactive;
using Avalonia.Input;
using Avalonia.ReactiveUI;
using ObneRix.Desktop.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace ObneRix.Desktop.Views;

/// <summary>
/// アカウント削除確認ダイアログ
/// </summary>
public partial class DeleteAccountDialog : ReactiveWindow<DeleteAccountDialogViewModel>
{
    public DeleteAccountDialog()
    {
        InitializeComponent();
        
        // DIコンテナからViewModelを取得
        DataContext = App.Services.GetService<DeleteAccountDialogViewModel>();

        // ViewModelとの通信
        if (DataContext is DeleteAccountDialogViewModel vm)
        {
            // The result passed to Close becomes the value returned to whoever opened the dialog.
            vm.RequestClose += result => Close(result);
        }
        
        // キーイベントハンドラを追加
        KeyDown += OnKeyDown;
    }
    
    private void OnKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            // ViewModelの現在のステップに応じてボタンコマンドを実行
            if (DataContext is DeleteAccountDialogViewModel viewModel && !viewModel.IsLoading)
            {
                // If neither step flag is set, no command runs but Enter is still marked handled
                // below.
                if (viewModel.IsStep1)
                {
                    // The error handler keeps a failing command from throwing out of this key
                    // handler.
                    viewModel.NextStepCommand.Execute().Subscribe(_ => { }, _ => { });
                }
                else if (viewModel.IsStep2)
                {
                    viewModel.DeleteAccountCommand.Execute().Subscribe(_ => { }, _ => { });
                }
                
                e.Handled = true;
            }
        }
    }
}
