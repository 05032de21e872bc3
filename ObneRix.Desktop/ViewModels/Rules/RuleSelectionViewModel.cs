using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ObneRix.Desktop.Services;
using ReactiveUI;

namespace ObneRix.Desktop.ViewModels.Rules;

/// <summary>
/// The rule catalog (Assets/rules.db) to add a rule from: a geosite and a geoip tab, search by
/// keyword, pages loaded as the list scrolls. Rules the user already has are left out; choosing
/// one opens the edit screen for a new rule.
/// </summary>
public class RuleSelectionViewModel : ViewModelBase, IRoutableViewModel
{
    private const int PageSize = 20;

    private readonly ILogger<RuleSelectionViewModel> _logger;
    private readonly RulesDbService _rulesDbService;
    private readonly MyRulesDbService _myRulesDbService;
    private int _page;
    private int _total;
    private int _selectedTabIndex;
    private string _searchText = string.Empty;
    private bool _isLoading;
    private bool _isLoadingMore;

    public string UrlPathSegment => "rule_selection";
    public IScreen HostScreen { get; }

    public ObservableCollection<RuleSelectionItemViewModel> Rules { get; } = new();

    public ReactiveCommand<Unit, Unit> BackCommand { get; }
    public ReactiveCommand<Unit, Unit> RefreshCommand { get; }

    /// <summary>
    /// 0 is the geosite tab, 1 the geoip tab; changing it reloads the list.
    /// </summary>
    public int SelectedTabIndex
    {
        get => _selectedTabIndex;
        set
        {
            this.RaiseAndSetIfChanged(ref _selectedTabIndex, value);
            this.RaisePropertyChanged(nameof(IsGeoIpTab));
        }
    }

    /// <summary>
    /// True when the geoip tab is shown.
    /// </summary>
    public bool IsGeoIpTab => SelectedTabIndex == 1;

    private string Category => IsGeoIpTab ? "geoip" : "geosite";

    public string SearchText
    {
        get => _searchText;
        set => this.RaiseAndSetIfChanged(ref _searchText, value);
    }

    public bool IsLoading
    {
        get => _isLoading;
        set => this.RaiseAndSetIfChanged(ref _isLoading, value);
    }

    public bool IsLoadingMore
    {
        get => _isLoadingMore;
        set => this.RaiseAndSetIfChanged(ref _isLoadingMore, value);
    }

    public bool HasMoreItems => Rules.Count < _total;

    public RuleSelectionViewModel(
        IScreen hostScreen,
        ILogger<RuleSelectionViewModel> logger,
        RulesDbService rulesDbService,
        MyRulesDbService myRulesDbService)
    {
        HostScreen = hostScreen;
        _logger = logger;
        _rulesDbService = rulesDbService;
        _myRulesDbService = myRulesDbService;

        BackCommand = ReactiveCommand.Create(() => { HostScreen.Router.NavigateBack.Execute().Subscribe(); });
        RefreshCommand = ReactiveCommand.CreateFromTask(LoadAsync);

        this.WhenAnyValue(x => x.SelectedTabIndex)
            .Skip(1)
            .Subscribe(_ => LoadAsync());
        this.WhenAnyValue(x => x.SearchText)
            .Skip(1)
            .Throttle(TimeSpan.FromMilliseconds(300))
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ => LoadAsync());

        _ = LoadAsync();
    }

    /// <summary>
    /// Loads the first page of the current tab and search.
    /// </summary>
    public async Task LoadAsync()
    {
        try
        {
            IsLoading = true;
            _page = 1;
            var (items, total) = await QueryAsync();
            Rules.Clear();
            _total = total;
            AddItems(items);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Loading the rule catalog failed");
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Appends the next page, if there is one.
    /// </summary>
    public async Task LoadMoreAsync()
    {
        if (IsLoadingMore || IsLoading || !HasMoreItems)
            return;
        try
        {
            IsLoadingMore = true;
            _page++;
            var (items, total) = await QueryAsync();
            _total = total;
            AddItems(items);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Loading more of the rule catalog failed");
        }
        finally
        {
            IsLoadingMore = false;
        }
    }

    private async Task<(List<RuleSetItem> items, int total)> QueryAsync()
    {
        var myRules = await _myRulesDbService.GetMyRulesAsync();
        return await _rulesDbService.GetRuleSetsAsync(Category, _page, PageSize, SearchText,
            myRules.Select(r => r.ServerId));
    }

    private void AddItems(List<RuleSetItem> items)
    {
        foreach (var item in items)
        {
            Rules.Add(new RuleSelectionItemViewModel(OnRuleSelected)
            {
                Id = item.ServerId,
                Name = item.Name,
                Img = item.Img,
                Hash = item.Hash,
                Url = item.Url
            });
        }
        this.RaisePropertyChanged(nameof(HasMoreItems));
    }

    /// <summary>
    /// Opens the edit screen for the chosen rule as a new rule at the end of the user's list,
    /// going direct until the user picks another route.
    /// </summary>
    private async void OnRuleSelected(int serverId)
    {
        try
        {
            var item = Rules.FirstOrDefault(r => r.Id == serverId);
            if (item == null)
                return;
            foreach (var rule in Rules)
                rule.IsSelected = rule == item;

            var myRules = await _myRulesDbService.GetMyRulesAsync();
            var displayOrder = myRules.Count == 0 ? 1 : myRules.Max(r => r.DisplayOrder) + 1;
            _logger.LogInformation("Rule {RuleId} chosen from the catalog", serverId);

            var ruleEditViewModel = App.Services.GetRequiredService<RuleEditViewModel>();
            ruleEditViewModel.InitializeRule(item.Id, item.Name, item.Img, "direct", displayOrder, Category, true);
            HostScreen.Router.Navigate.Execute(ruleEditViewModel).Subscribe();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Opening the chosen rule failed");
        }
    }
}
