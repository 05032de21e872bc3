using ObneRix.Services;
using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// Base of the view models; the activator lets a view model run work while its view is shown
/// (WhenActivated).
/// </summary>
public class ViewModelBase : ReactiveObject, IActivatableViewModel
{
    public ViewModelActivator Activator { get; } = new();

    /// <summary>
    /// The IxtalioUI text of the key in the current language, or the key itself when there is none.
    /// </summary>
    protected static string GetLocalizedString(string key) => LanguageService.Instance.GetString(key);
}
