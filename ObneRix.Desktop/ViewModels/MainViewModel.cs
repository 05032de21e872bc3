using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Microsoft.Extensions.DependencyInjection;
using ObneRix.Core.Resx;
using ObneRix.Desktop.ViewModels.Rules;
using ObneRix.Services;
using ObneRix.Store;
using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The screen host: its router shows the current screen, the side menu picks the main screens, and
/// the header's breadcrumbs follow the navigation stack. Logged out, the Landing screen shows and
/// the menu is hidden.
/// </summary>
public class MainViewModel : ViewModelBase, IScreen
{
    private readonly AppStore _appStore;
    private int _selectedMenuIndex = -1;
    private bool _isMenuVisible;
    private bool _isLoading;
    private object? _headerActions;

    /// <summary>
    /// The screens of the side menu, in the order of MainView's entries.
    /// </summary>
    private static readonly Type[] MenuScreens =
    [
        typeof(HomeViewModel),
        typeof(ServerListViewModel),
        typeof(AccountSettingsViewModel),
        typeof(RuleListViewModel),
        typeof(LogsViewModel),
        typeof(AboutViewModel),
    ];

    public RoutingState Router { get; } = new();

    public ObservableCollection<BreadcrumbItem> Breadcrumbs { get; } = new();

    public ReactiveCommand<Unit, Unit> GoHomeCommand { get; }
    public ReactiveCommand<string, Unit> NavigateBreadcrumbCommand { get; }

    public string HomeMenuText => IxtalioUI.MenuHome;
    public string ServersMenuText => IxtalioUI.SelectServerTitle;
    public string AccountMenuText => IxtalioUI.MenuAccount;
    public string RoutingMenuText => IxtalioUI.RoutingRules;
    public string HistoryMenuText => IxtalioUI.LogsTitle;
    public string AboutMenuText => IxtalioUI.MenuAboutIxtalio;

    public int SelectedMenuIndex
    {
        get => _selectedMenuIndex;
        set
        {
            if (_selectedMenuIndex == value)
                return;
            this.RaiseAndSetIfChanged(ref _selectedMenuIndex, value);
            OpenMenuScreen(value);
        }
    }

    public bool IsMenuVisible
    {
        get => _isMenuVisible;
        set
        {
            this.RaiseAndSetIfChanged(ref _isMenuVisible, value);
            this.RaisePropertyChanged(nameof(IsHeaderVisible));
            this.RaisePropertyChanged(nameof(IsNavigationVisible));
        }
    }

    public bool IsHeaderVisible => IsMenuVisible;
    public bool IsNavigationVisible => IsMenuVisible;

    public bool IsLoading
    {
        get => _isLoading;
        set => this.RaiseAndSetIfChanged(ref _isLoading, value);
    }

    /// <summary>
    /// Buttons the current screen puts into the header, if any.
    /// </summary>
    public object? HeaderActions
    {
        get => _headerActions;
        set => this.RaiseAndSetIfChanged(ref _headerActions, value);
    }

    public MainViewModel(AppStore appStore)
    {
        _appStore = appStore;

        GoHomeCommand = ReactiveCommand.Create(() => { SelectedMenuIndex = 0; OpenMenuScreen(0); });
        NavigateBreadcrumbCommand = ReactiveCommand.Create<string>(NavigateToRoute);

        Router.CurrentViewModel.Subscribe(OnScreenChanged);

        MessageBus.Current.Listen<string>().Where(message => message == "NavigateToLanding")
            .Subscribe(_ => Avalonia.Threading.Dispatcher.UIThread.Post(ShowLanding));

        LanguageService.Instance.LanguageChanged.Subscribe(_ =>
        {
            foreach (var name in new[] { nameof(HomeMenuText), nameof(ServersMenuText), nameof(AccountMenuText),
                         nameof(RoutingMenuText), nameof(HistoryMenuText), nameof(AboutMenuText) })
                this.RaisePropertyChanged(name);
            UpdateBreadcrumbs();
        });

        // The first screen is picked when the view first shows, since the screens are built with
        // this view model as their host.
        this.WhenActivated((CompositeDisposable _) =>
        {
            if (Router.NavigationStack.Count > 0)
                return;
            if (_appStore.UserState.IsLoggedIn)
            {
                IsMenuVisible = true;
                SelectedMenuIndex = 0;
            }
            else
            {
                ShowLanding();
            }
        });
    }

    private void ShowLanding()
    {
        IsMenuVisible = false;
        _selectedMenuIndex = -1;
        this.RaisePropertyChanged(nameof(SelectedMenuIndex));
        Router.NavigateAndReset.Execute(App.Services.GetRequiredService<LandingViewModel>()).Subscribe();
    }

    private void OpenMenuScreen(int index)
    {
        if (index < 0 || index >= MenuScreens.Length)
            return;
        var current = Router.GetCurrentViewModel();
        if (current != null && current.GetType() == MenuScreens[index] && Router.NavigationStack.Count == 1)
            return;
        var screen = (IRoutableViewModel)App.Services.GetRequiredService(MenuScreens[index]);
        Router.NavigateAndReset.Execute(screen).Subscribe();
    }

    private void NavigateToRoute(string route)
    {
        var stack = Router.NavigationStack;
        var index = stack.Select(vm => vm.UrlPathSegment).ToList().LastIndexOf(route);
        if (index < 0)
            return;
        while (stack.Count > index + 1)
            stack.RemoveAt(stack.Count - 1);
    }

    private void OnScreenChanged(IRoutableViewModel? screen)
    {
        HeaderActions = screen is ServerListViewModel serverList ? new ServerListActionsViewModel(serverList) : null;

        // A screen of the menu reached by other means (Home's server button, for example) selects
        // its entry without navigating again.
        if (screen != null && Router.NavigationStack.Count == 1)
        {
            var index = Array.IndexOf(MenuScreens, screen.GetType());
            if (index >= 0 && index != _selectedMenuIndex)
            {
                _selectedMenuIndex = index;
                this.RaisePropertyChanged(nameof(SelectedMenuIndex));
            }
        }
        UpdateBreadcrumbs();
    }

    private void UpdateBreadcrumbs()
    {
        Breadcrumbs.Clear();
        var stack = Router.NavigationStack;
        for (var i = 0; i < stack.Count; i++)
        {
            Breadcrumbs.Add(new BreadcrumbItem
            {
                Title = TitleOf(stack[i].UrlPathSegment),
                Route = stack[i].UrlPathSegment ?? string.Empty,
                IsClickable = i < stack.Count - 1
            });
        }
    }

    private static string TitleOf(string? route) => route switch
    {
        "home" => IxtalioUI.HomeTitle,
        "server_list" => IxtalioUI.SelectServerTitle,
        "account_settings" => IxtalioUI.AccountSettingsTitle,
        "rule_list" => IxtalioUI.RoutingRules,
        "rule_selection" => IxtalioUI.RuleSelectionGeoSiteTitle,
        "rule_edit" => IxtalioUI.RoutingRules,
        "logs" => IxtalioUI.LogsTitle,
        "about" => IxtalioUI.AboutTitle,
        "app_description" => IxtalioUI.AboutAppDescriptionTitle,
        "open_source_credits" => IxtalioUI.OpenSourceCreditsTitle,
        "plan" => IxtalioUI.PlanScreenTitle,
        "help" => IxtalioUI.HelpCenterTitle,
        "settings" => IxtalioUI.SettingsTitle,
        _ => route ?? string.Empty
    };
}
