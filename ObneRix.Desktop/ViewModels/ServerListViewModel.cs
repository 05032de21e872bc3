using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;
using ObneRix.Business.Models;
using ObneRix.Core.Handlers;
using ObneRix.Core.Models;
using ObneRix.Core.Resx;
using ObneRix.Store;
using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The server list: the automatic-selection entry as its own region, then the nodes grouped by
/// country and the countries by region (or all countries in one group), with the current node
/// selected and each node's last measured delay.
/// </summary>
public class ServerListViewModel : ViewModelBase, IRoutableViewModel, IDisposable
{
    /// <summary>
    /// Region keys of the automatic-selection region and of the one group the ungrouped view shows;
    /// RegionToLocalizedConverter names them.
    /// </summary>
    public const string AutoRegion = "Auto";
    public const string AllRegion = "AvailableServers";

    private readonly AppStore _appStore;
    private readonly HomeViewModel _home;
    private IDisposable? _delaySubscription;
    private bool _isLoading = true;
    private bool _groupByRegion = true;

    public string UrlPathSegment => "server_list";
    public IScreen HostScreen { get; }

    public ObservableCollection<RegionGroupViewModel> RegionGroups { get; } = new();

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            this.RaiseAndSetIfChanged(ref _isLoading, value);
            this.RaisePropertyChanged(nameof(ShowServerList));
        }
    }

    public bool ShowServerList => !IsLoading;

    /// <summary>
    /// Delays are measured through the core's clash API, which runs only while connected.
    /// </summary>
    public bool CanSpeedTest => _home.IsConnected;

    public string ToggleViewTooltip => _groupByRegion ? IxtalioUI.NodeList : IxtalioUI.Region;

    public ReactiveCommand<Unit, Unit> RefreshCommand { get; }
    public ReactiveCommand<Unit, Unit> SpeedTestCommand { get; }
    public ReactiveCommand<Unit, Unit> ToggleViewCommand { get; }

    public ServerListViewModel(IScreen hostScreen, AppStore appStore, HomeViewModel home)
    {
        HostScreen = hostScreen;
        _appStore = appStore;
        _home = home;

        _home.WhenAnyValue(x => x.IsConnected).Subscribe(_ => this.RaisePropertyChanged(nameof(CanSpeedTest)));

        RefreshCommand = ReactiveCommand.CreateFromTask(Refresh);
        SpeedTestCommand = ReactiveCommand.CreateFromTask(() => _appStore.ProxiesDelayTest(),
            this.WhenAnyValue(x => x.CanSpeedTest));
        ToggleViewCommand = ReactiveCommand.Create(() =>
        {
            _groupByRegion = !_groupByRegion;
            this.RaisePropertyChanged(nameof(ToggleViewTooltip));
            UpdateServerList();
        });
    }

    /// <summary>
    /// Rebuilds the groups from the store's servers; while the list shows, each delay the speed
    /// test reports is put on its node.
    /// </summary>
    public void UpdateServerList()
    {
        _delaySubscription ??= MessageBus.Current.Listen<(string, int)>()
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(result => OnDelay(result.Item1, result.Item2));

        var current = _home.CurrentNode;
        var translate = _appStore.NodeTranslate ?? new Dictionary<string, string>();
        var systemRegion = (_appStore.GetSystemRegion() ?? string.Empty).ToUpperInvariant();

        var auto = new RegionGroupViewModel(AutoRegion);
        var countries = new List<CountryGroupViewModel>();
        foreach (var item in _appStore.GroupItems.Values)
        {
            if (CountryCodeHelper.IsAutoSelectNode(item.Tag))
            {
                // Automatic selection picks among the nodes of the chosen region, if one is chosen.
                auto.Servers.Add(NewServer(item, systemRegion, translate.GetValueOrDefault(systemRegion, string.Empty), current));
                continue;
            }
            var code = CountryCodeHelper.ExtractCountryCode(item.Tag);
            var country = countries.FirstOrDefault(c => c.CountryCode == code);
            if (country == null)
            {
                country = new CountryGroupViewModel(code, translate.GetValueOrDefault(code, code));
                countries.Add(country);
            }
            country.Servers.Add(NewServer(item, code, country.CountryName, current));
        }

        RegionGroups.Clear();
        if (auto.Servers.Count > 0)
            RegionGroups.Add(auto);
        var regions = _groupByRegion
            ? countries.GroupBy(c => CountryCodeHelper.GetRegion(c.CountryCode))
            : countries.GroupBy(_ => AllRegion);
        foreach (var region in regions)
        {
            var group = new RegionGroupViewModel(region.Key);
            foreach (var country in region)
            {
                country.IsExpanded = country.Servers.Any(s => s.IsSelected);
                group.Countries.Add(country);
            }
            RegionGroups.Add(group);
        }
        IsLoading = false;
    }

    public void Dispose()
    {
        _delaySubscription?.Dispose();
        _delaySubscription = null;
    }

    private ServerItemViewModel NewServer(GroupItem item, string countryCode, string countryName, string current)
    {
        return new ServerItemViewModel(item.Tag, CountryCodeHelper.CleanNodeName(item.Tag), countryCode, countryName, SelectServer)
        {
            Delay = item.UrlTestDelay,
            IsSelected = item.Tag == current
        };
    }

    private IEnumerable<ServerItemViewModel> AllServers() =>
        RegionGroups.SelectMany(r => r.Servers.Concat(r.Countries.SelectMany(c => c.Servers)));

    private async Task Refresh()
    {
        IsLoading = true;
        await _home.FetchSession();
        UpdateServerList();
    }

    /// <summary>
    /// Saves the node and, while connected, selects it in the core's selector.
    /// </summary>
    private async Task SelectServer(ServerItemViewModel server)
    {
        await _appStore.UpdateCurrentNode(server.Tag);
        _appStore.UpdateSelectNode(server.Tag);
        foreach (var item in AllServers())
            item.IsSelected = item == server;
        if (_home.IsConnected)
            await ClashApiHandler.Instance.ClashSetActiveProxy(_appStore.CurrentGroup, server.Tag);
    }

    private void OnDelay(string name, int delay)
    {
        foreach (var item in AllServers().Where(s => s.Tag == name))
            item.Delay = delay;
    }
}
