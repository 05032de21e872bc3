/*
 * Resolves a MainViewModel from the app's service container and stores it as the DataContext, so
 * Avalonia bindings and the ReactiveUI view interface share one object.
 */
using Avalonia.ReactiveUI;
using ObneRix.Desktop.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Styling;
using ReactiveUI;
using SkiaSharp;
using Window = Avalonia.Controls.Window;
using Avalonia.Controls.Presenters;
using Material.Icons.Avalonia;
using Ursa.Controls;

namespace ObneRix.Desktop.Views;

public partial class MainView : UserControl, IViewFor<MainViewModel>
{
    public MainView()
    {
        InitializeComponent();
        // App.Services must be built before this runs; GetRequiredService throws if MainViewModel
        // is not registered.
        ViewModel = App.Services.GetRequiredService<MainViewModel>();
        this.WhenActivated(disposables =>
        {
            if (ViewModel != null)
            {
                // Handing the activation's disposable to disposables deactivates the view model
                // when this view deactivates.
                disposables(ViewModel.Activator.Activate());
            }
        });
    }

    public MainViewModel ViewModel
    {
        // Casting a DataContext of another type throws InvalidCastException.
        get => (MainViewModel)DataContext!;
        set => DataContext = value;
    }

    object? IViewFor.ViewModel
    {
        get => ViewModel;
        set => ViewModel = (MainViewModel)value!;
    }
}
