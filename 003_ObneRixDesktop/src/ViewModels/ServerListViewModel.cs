using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The server list.
/// </summary>
public class ServerListViewModel : ViewModelBase, IRoutableViewModel
{
    public string UrlPathSegment => "server_list";
    public IScreen HostScreen { get; }

    public ServerListViewModel(IScreen hostScreen)
    {
        HostScreen = hostScreen;
    }
}
