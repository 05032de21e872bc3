/*
 * Avalonia view that takes its list view model from the app's service container as DataContext,
 * refreshes it after a session fetch through the home view model once loaded, and disposes it on
 * leaving the visual tree.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using ObneRix.Desktop.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;
using Serilog;

namespace ObneRix.Desktop.Views;

public partial class ServerListView : UserControl, IViewFor<ServerListViewModel>
{
    public ServerListView()
    {
        InitializeComponent();
        DataContext = App.Services.GetService<ServerListViewModel>();
        Loaded += OnServerListViewLoaded;
    }

    /// <summary>
    /// Because the handler is async void, the catch logs failures here rather than letting them
    /// escape the event.
    /// </summary>
    private async void OnServerListViewLoaded(object? sender, RoutedEventArgs e)
    {
        try
        {
            var homeViewModel = App.Services.GetService<HomeViewModel>();
            if (homeViewModel != null)
            {
                // The list refresh waits for this fetch to finish, and it is skipped entirely when
                // no home view model is registered.
                await homeViewModel.FetchSession();
                // Force refresh of server list
                if (DataContext is ServerListViewModel viewModel)
                {
                    viewModel.UpdateServerList();
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error in OnServerListViewLoaded");
        }
    }

    /// <summary>
    /// This property is separate from DataContext, and the constructor assigns only DataContext.
    /// </summary>
    public static readonly AvaloniaProperty ViewModelProperty =
        AvaloniaProperty.Register<ServerListView, ServerListViewModel>(nameof(ViewModel));

    public ServerListViewModel ViewModel
    {
        get => (ServerListViewModel)GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    object? IViewFor.ViewModel
    {
        get => ViewModel;
        // A null value passes the cast, while any other type throws InvalidCastException.
        set => ViewModel = (ServerListViewModel)value;
    }

    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
    {
        base.OnDetachedFromVisualTree(e);
        // Disposal runs on every detach, after the base handling.
        if (DataContext is ServerListViewModel viewModel)
        {
            viewModel.Dispose();
        }
    }
}
