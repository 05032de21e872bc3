/*
 * Splash window that stays on top and waits for its SplashViewModel to raise RequestClose; a true
 * argument makes it create the main window with a view model from App.Services, register it with
 * the desktop lifetime and show it, and then the splash closes itself.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Microsoft.Extensions.DependencyInjection;
using ObneRix.Desktop.ViewModels;
using System;

namespace ObneRix.Desktop.Views;

public partial class IxtalioSplashWindow : Window
{
    /// <summary>
    /// Kept so OnUnloaded can detach the handler; set only when DataContext is a SplashViewModel.
    /// </summary>
    private SplashViewModel? _splashViewModel;

    public IxtalioSplashWindow()
    {
        InitializeComponent();
        
        // Ensure window appears on top
        Topmost = true;
        
        Loaded += OnLoaded;
    }

    private void OnLoaded(object? sender, RoutedEventArgs e)
    {
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        
        if (DataContext is SplashViewModel viewModel)
        {
            _splashViewModel = viewModel;
            _splashViewModel.RequestClose += OnSplashViewModelRequestClose;
        }
    }

    private void OnSplashViewModelRequestClose(object? sender, object? e)
    {
        // Any other argument, including null or false, closes the splash without opening the main
        // window.
        if (e is bool showMain && showMain)
        {
            // Show MainWindow before closing
            var mainWindow = new MainWindow
            {
                DataContext = App.Services.GetService<MainWindowViewModel>()
            };
            
            if (Application.Current?.ApplicationLifetime is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
            {
                // Registers the new window as the lifetime's main window in place of the splash.
                desktop.MainWindow = mainWindow;
            }
            
            mainWindow.Show();
        }
        Close();
    }

    protected override void OnUnloaded(RoutedEventArgs e)
    {
        if (_splashViewModel != null)
        {
            // Detaching stops the view model from holding a reference to this window.
            _splashViewModel.RequestClose -= OnSplashViewModelRequestClose;
        }
        base.OnUnloaded(e);
    }
}
