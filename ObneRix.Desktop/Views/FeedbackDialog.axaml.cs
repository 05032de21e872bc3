/*
 * Builds the feedback window, takes its view model from the app's service container, closes with
 * whatever result that view model reports, and applies a border compatibility step after loading.
 */
using Avalonia.Interactivity;
using Avalonia.ReactiveUI;
using ObneRix.Desktop.ViewModels;
using ObneRix.Desktop.Services;
using Microsoft.Extensions.DependencyInjection;

namespace ObneRix.Desktop.Views
{
    public partial class FeedbackDialog : ReactiveWindow<FeedbackDialogViewModel>
    {
        public FeedbackDialog()
        {
            InitializeComponent();
            // If the view model isn't registered, GetService yields null and the close
            // subscription below is skipped.
            DataContext = App.Services.GetService<FeedbackDialogViewModel>();

            // 订阅关闭事件
            if (DataContext is FeedbackDialogViewModel viewModel)
            {
                viewModel.RequestClose += (result) =>
                {
                    // Passing the result lets a ShowDialog caller receive it.
                    Close(result);
                };
            }

            // 窗口加载后应用兼容性设置
            Loaded += delegate
            {
                WindowCompatibilityHelper.SetupWindowBorderForCompatibility(this, "WindowBorder");
            };
        }
    }
}
