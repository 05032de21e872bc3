using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The logs screen.
/// </summary>
public class LogsViewModel : ViewModelBase, IRoutableViewModel
{
    public string UrlPathSegment => "logs";
    public IScreen HostScreen { get; }

    public LogsViewModel(IScreen hostScreen)
    {
        HostScreen = hostScreen;
    }
}
