namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The buttons the server list puts into the main view's header: its speed test and refresh.
/// </summary>
public class ServerListActionsViewModel : ViewModelBase
{
    public ServerListViewModel ServerList { get; }

    public ServerListActionsViewModel(ServerListViewModel serverList)
    {
        ServerList = serverList;
    }
}
