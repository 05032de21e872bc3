/*
 * Title bar right-side view model, with no state or behaviour.
 */
namespace ObneRix.Desktop.ViewModels;

public class TitleBarRightContentViewModel : ViewModelBase
{
}
