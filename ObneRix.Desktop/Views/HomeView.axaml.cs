/*
 * Loads session data into the view model resolved from the app's service container once the view
 * is loaded, then works on the background Windows service without blocking the UI. On Windows it
 * installs the service if needed, starts it, and then asks the rest of the app to refresh its
 * menu. Errors are logged, not shown.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using ObneRix.Business.Utils;
using ObneRix.Desktop.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;
using Serilog;

namespace ObneRix.Desktop.Views;

public partial class HomeView : UserControl, IViewFor<HomeViewModel>
{
    public HomeView()
    {
        InitializeComponent();
        // The DataContext, not the ViewModel property, is what the Loaded handler checks; a
        // missing registration yields null and the session fetch is skipped.
        DataContext = App.Services.GetService<HomeViewModel>();

        this.Loaded += HomeView_Loaded;
    }

    #region ViewModel

    /// <summary>
    /// This Avalonia property stores the ViewModel that ReactiveUI reads and writes through
    /// IViewFor.
    /// </summary>
    public static readonly AvaloniaProperty ViewModelProperty =
        AvaloniaProperty.Register<HomeView, HomeViewModel?>(nameof(ViewModel));

    public HomeViewModel? ViewModel
    {
        get => (HomeViewModel?)GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    object? IViewFor.ViewModel
    {
        get => ViewModel;
        set => ViewModel = (HomeViewModel?)value;
    }

    #endregion
    private async void HomeView_Loaded(object? sender, RoutedEventArgs e)
    {
        try
        {
            if (DataContext is HomeViewModel viewModel)
            {
                await viewModel.FetchSession();
            }
            // This work is not awaited, so it needs its own catch; the outer catch never sees its
            // exceptions.
            Task.Run(async () =>
            {
                try
                {
                    if (OperatingSystem.IsWindows())
                    {
                        var status = ServiceUtils.GetServiceStatus("ObneRixService");

                        // A status of 1 or lower leads to a start, and 0 or lower first installs
                        // from the working directory.
                        if (status <= 1)
                        {
                            var svcExePath = Path.Combine(Environment.CurrentDirectory, "ObneRix.Service.exe");
                            if (status <= 0)
                            {
                                await ServiceUtils.InstallService("ObneRixService", svcExePath);
                                await Task.Delay(500);
                            }
                            await ServiceUtils.StartService("ObneRixService");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Error starting service in HomeView_Loaded");
                }
                finally
                {
                    // Runs after success or failure, so the menu always gets its refresh message
                    // on the UI thread.
                    Dispatcher.UIThread.Post(() =>
                    {
                        MessageBus.Current.SendMessage("UpdateMenu");
                    });
                }
            });
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error in HomeView_Loaded");
        }
    }
}
