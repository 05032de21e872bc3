/*
 * Loads the left title-bar view's markup, then binds it to a view model resolved from the app's
 * service container.
 */
using Avalonia.Controls;
using ObneRix.Desktop.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace ObneRix.Desktop.Views;

public partial class TitleBarLeftContent : UserControl
{
    public TitleBarLeftContent()
    {
        InitializeComponent();

        DataContext = App.Services.GetService<TitleBarLeftContentViewModel>();
    }
}
