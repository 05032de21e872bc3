using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The settings screen. Nothing in the program opens it; it holds only what SettingsView needs to
/// build, and the view's other bindings find nothing.
/// </summary>
public class SettingsViewModel : ViewModelBase, IRoutableViewModel
{
    public SettingsViewModel(IScreen hostScreen)
    {
        HostScreen = hostScreen;
    }

    public string UrlPathSegment => "settings";

    public IScreen HostScreen { get; }
}
