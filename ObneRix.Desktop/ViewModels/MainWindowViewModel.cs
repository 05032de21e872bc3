namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// Data context of the main window; its content, MainView, has its own view model.
/// </summary>
public class MainWindowViewModel : ViewModelBase
{
}
