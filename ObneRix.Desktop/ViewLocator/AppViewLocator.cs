using ReactiveUI;

namespace ObneRix.Desktop.ViewLocator;

/// <summary>
/// Finds the view of a routable view model by name: ObneRix.Desktop.ViewModels.X.FooViewModel is
/// shown by ObneRix.Desktop.Views.X.FooView.
/// </summary>
public class AppViewLocator : IViewLocator
{
    public IViewFor? ResolveView<T>(T? viewModel, string? contract = null)
    {
        if (viewModel == null)
            return null;

        var viewName = viewModel.GetType().FullName!
            .Replace(".ViewModels.", ".Views.")
            .Replace("ViewModel", "View");
        var viewType = typeof(AppViewLocator).Assembly.GetType(viewName);
        return viewType == null ? null : Activator.CreateInstance(viewType) as IViewFor;
    }
}
