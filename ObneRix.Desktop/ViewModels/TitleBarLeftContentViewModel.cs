/*
 * Holds state for the left part of the title bar: a title, show flags for the title and back
 * button, and a back command. It also copies MainViewModel's menu visibility as a read-only
 * property.
 */
using ReactiveUI;
using System;
using System.Reactive.Linq;
using System.Windows.Input;

namespace ObneRix.Desktop.ViewModels;
public class TitleBarLeftContentViewModel : ViewModelBase, IRoutableViewModel
{
    private string _title;
    private bool _showTitle;
    private bool _showBackButton;
    private readonly MainViewModel _mainViewModel;
    private readonly ObservableAsPropertyHelper<bool> _isMenuVisible;

    public string Title
    {
        get => _title;
        set => this.RaiseAndSetIfChanged(ref _title, value);
    }

    public bool IsShowTitle
    {
        get => _showTitle;
        set => this.RaiseAndSetIfChanged(ref _showTitle, value);
    }

    public bool IsShowBackButton
    {
        get => _showBackButton;
        set => this.RaiseAndSetIfChanged(ref _showBackButton, value);
    }

    public string UrlPathSegment => "titlebar_left_content";
    public IScreen HostScreen { get; }
    public ICommand GoBackCommand { get; }
    public bool IsMenuVisible => _isMenuVisible.Value;

    public TitleBarLeftContentViewModel(IScreen screen, MainViewModel mainViewModel)
    {
        HostScreen = screen;

        // These go through the setters, so change notifications fire even during construction.
        Title = string.Empty;
        IsShowTitle = false;
        IsShowBackButton = false;
        _mainViewModel = mainViewModel;

        GoBackCommand = ReactiveCommand.Create(ExecuteGoBack);
        // WhenAnyValue emits the current value first and then every change, so IsMenuVisible is
        // correct from the start and stays in step with MainViewModel.
        _isMenuVisible = _mainViewModel
        .WhenAnyValue(x => x.IsMenuVisible)
        .ToProperty(this, x => x.IsMenuVisible);
    }
    private void ExecuteGoBack()
    {
        // NavigateBack.Execute returns a cold observable; without Subscribe no navigation happens.
        HostScreen.Router.NavigateBack.Execute().Subscribe();
    }

}
