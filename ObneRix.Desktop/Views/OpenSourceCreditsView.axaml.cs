using Avalonia.ReactiveUI;
using ObneRix.Desktop.ViewModels;

namespace ObneRix.Desktop.Views;

/// <summary>
/// The open-source credits screen: the credits texts of IxtalioUI.
/// </summary>
public partial class OpenSourceCreditsView : ReactiveUserControl<OpenSourceCreditsViewModel>
{
    public OpenSourceCreditsView()
    {
        InitializeComponent();
    }
}
