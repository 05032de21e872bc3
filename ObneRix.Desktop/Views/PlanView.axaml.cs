/*
 * Avalonia ReactiveUI view whose ViewModel property is typed as PlanViewModel.
 */
using Avalonia.ReactiveUI;
using ObneRix.Desktop.ViewModels;

namespace ObneRix.Desktop.Views;

public partial class PlanView : ReactiveUserControl<PlanViewModel>
{
    public PlanView()
    {
        // Loads the controls declared in the paired AXAML markup.
        InitializeComponent();
    }
}
