using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The Home screen.
/// </summary>
public class HomeViewModel : ViewModelBase, IRoutableViewModel
{
    public string UrlPathSegment => "home";
    public IScreen HostScreen { get; }

    public HomeViewModel(IScreen hostScreen)
    {
        HostScreen = hostScreen;
    }

    public Task FetchSession() => Task.CompletedTask;
}
