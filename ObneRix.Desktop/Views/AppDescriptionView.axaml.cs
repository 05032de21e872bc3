/*
 * Avalonia view shown for AppDescriptionViewModel; ReactiveUI's base class supplies its typed
 * ViewModel property.
 */
using Avalonia.ReactiveUI;
using ObneRix.Desktop.ViewModels;

namespace ObneRix.Desktop.Views;

public partial class AppDescriptionView : ReactiveUserControl<AppDescriptionViewModel>
{
    public AppDescriptionView()
    {
        // Loads the paired AXAML markup that builds this control's visual content.
        InitializeComponent();
    }
}
