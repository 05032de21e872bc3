using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The open-source credits screen, opened from About; its texts come straight from IxtalioUI.
/// </summary>
public class OpenSourceCreditsViewModel : ViewModelBase, IRoutableViewModel
{
    public OpenSourceCreditsViewModel(IScreen hostScreen)
    {
        HostScreen = hostScreen;
    }

    public string UrlPathSegment => "open_source_credits";

    public IScreen HostScreen { get; }
}
