using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// Base of the view models; the activator lets a view model run work while its view is shown
/// (WhenActivated).
/// </summary>
public class ViewModelBase : ReactiveObject, IActivatableViewModel
{
    public ViewModelActivator Activator { get; } = new();
}
