using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The app description screen, opened from About; its texts come straight from IxtalioUI.
/// </summary>
public class AppDescriptionViewModel : ViewModelBase, IRoutableViewModel
{
    public AppDescriptionViewModel(IScreen hostScreen)
    {
        HostScreen = hostScreen;
    }

    public string UrlPathSegment => "app_description";

    public IScreen HostScreen { get; }
}
