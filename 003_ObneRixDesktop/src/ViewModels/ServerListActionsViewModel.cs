namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The buttons the server list puts into the main view's header.
/// </summary>
public class ServerListActionsViewModel : ViewModelBase
{
}
