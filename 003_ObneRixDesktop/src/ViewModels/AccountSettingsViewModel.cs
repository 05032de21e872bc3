using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The account settings screen.
/// </summary>
public class AccountSettingsViewModel : ViewModelBase, IRoutableViewModel
{
    public string UrlPathSegment => "account_settings";
    public IScreen HostScreen { get; }

    public AccountSettingsViewModel(IScreen hostScreen)
    {
        HostScreen = hostScreen;
    }
}
