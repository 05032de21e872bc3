using Avalonia.ReactiveUI;
using ObneRix.Desktop.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace ObneRix.Desktop.Views;

/// <summary>
/// Landing screen offering the sign-in and sign-up options.
/// </summary>
public partial class LandingView : ReactiveUserControl<LandingViewModel>
{
    public LandingView()
    {
        InitializeComponent();
        // Resolved from the container; GetService returns null when unregistered, leaving the
        // buttons unbound.
        DataContext = App.Services.GetService<LandingViewModel>();
    }
}
