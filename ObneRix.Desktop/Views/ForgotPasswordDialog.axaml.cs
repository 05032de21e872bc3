/*
 * Window that gets its view model from the app's services and closes with that view model's result
 * when the view model asks to close.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using ObneRix.Desktop.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace ObneRix.Desktop.Views
{
    public partial class ForgotPasswordDialog : Window
    {
        public ForgotPasswordDialog()
        {
            InitializeComponent();

            DataContext = App.Services.GetService<ForgotPasswordDialogViewModel>();

            // GetService yields null if the view model is unregistered, and then no close handler
            // is attached.
            if (DataContext is ForgotPasswordDialogViewModel vm)
            {
                vm.RequestClose += result =>
                {
                    Close(result);
                };
            }
        }
    }
}
