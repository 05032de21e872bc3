using System.Collections.ObjectModel;
using System.Reactive;
using Microsoft.Extensions.Logging;
using ObneRix.Business.Models;
using ObneRix.Core.Resx;
using ObneRix.Desktop.Services;
using ObneRix.Store;
using ReactiveUI;

namespace ObneRix.Desktop.ViewModels.Rules;

/// <summary>
/// Where a rule sends its traffic: straight out, nowhere, or through a proxy node.
/// </summary>
public enum RuleOutboundType
{
    Direct,
    Reject,
    Proxy
}

/// <summary>
/// Edits one rule's outbound, for a rule of the user's list or a new one from the catalog: direct,
/// reject, or a proxy node of the current profile grouped by region and country (the automatic
/// selection first). Saving stores the rule as pending, syncs it and returns to the rule list.
/// </summary>
public class RuleEditViewModel : ViewModelBase, IRoutableViewModel
{
    private readonly ILogger<RuleEditViewModel> _logger;
    private readonly AppStore _appStore;
    private readonly MyRulesDbService _myRulesDbService;
    private readonly MyRulesSyncService _syncService;
    private int _ruleId;
    private int _displayOrder;
    private bool _isNew;
    private string? _selectedProxyTag;
    private bool _isLoading;
    private string _ruleName = string.Empty;
    private string? _ruleIconUrl;
    private string _ruleDescription = string.Empty;
    private string _ruleHint = string.Empty;
    private RuleOutboundType _outboundType;

    public string UrlPathSegment => "rule_edit";
    public IScreen HostScreen { get; }

    public ObservableCollection<RuleRegionGroupViewModel> AllRegions { get; } = new();

    public ReactiveCommand<Unit, Unit> BackCommand { get; }
    public ReactiveCommand<Unit, Unit> SaveCommand { get; }

    public bool IsLoading
    {
        get => _isLoading;
        set => this.RaiseAndSetIfChanged(ref _isLoading, value);
    }

    public string RuleName
    {
        get => _ruleName;
        set => this.RaiseAndSetIfChanged(ref _ruleName, value);
    }

    public string? RuleIconUrl
    {
        get => _ruleIconUrl;
        set => this.RaiseAndSetIfChanged(ref _ruleIconUrl, value);
    }

    public string RuleDescription
    {
        get => _ruleDescription;
        set => this.RaiseAndSetIfChanged(ref _ruleDescription, value);
    }

    public string RuleHint
    {
        get => _ruleHint;
        set => this.RaiseAndSetIfChanged(ref _ruleHint, value);
    }

    public RuleOutboundType OutboundType
    {
        get => _outboundType;
        set => this.RaiseAndSetIfChanged(ref _outboundType, value);
    }

    public RuleEditViewModel(
        IScreen hostScreen,
        ILogger<RuleEditViewModel> logger,
        AppStore appStore,
        MyRulesDbService myRulesDbService,
        MyRulesSyncService syncService)
    {
        HostScreen = hostScreen;
        _logger = logger;
        _appStore = appStore;
        _myRulesDbService = myRulesDbService;
        _syncService = syncService;

        BackCommand = ReactiveCommand.Create(() => { HostScreen.Router.NavigateBack.Execute().Subscribe(); });
        SaveCommand = ReactiveCommand.CreateFromTask(SaveAsync);
    }

    /// <summary>
    /// Shows a rule: its name, icon and texts for its category ("geosite" or "geoip"), the proxy
    /// nodes of the profile, and its outbound ("direct", "reject" or a node tag) as the choice.
    /// </summary>
    public void InitializeRule(int id, string name, string? img, string? outbound, int displayOrder, string category, bool isNew)
    {
        _ruleId = id;
        _displayOrder = displayOrder;
        _isNew = isNew;
        RuleName = name;
        RuleIconUrl = img;
        var isGeoIp = category == "geoip";
        RuleDescription = isGeoIp ? IxtalioUI.RuleEditGeoIPDescription : IxtalioUI.RuleEditGeoSiteDescription;
        RuleHint = isGeoIp ? IxtalioUI.RuleEditGeoIPFooter : IxtalioUI.RuleEditGeoSiteFooter;

        LoadProxyServers();

        switch (outbound?.ToLowerInvariant())
        {
            case null or "" or "direct":
                SelectOutboundType(RuleOutboundType.Direct);
                break;
            case "reject":
                SelectOutboundType(RuleOutboundType.Reject);
                break;
            default:
                SelectOutboundType(RuleOutboundType.Proxy);
                SelectProxyServer(outbound);
                break;
        }
    }

    /// <summary>
    /// Direct or reject clears the chosen node; proxy waits for SelectProxyServer.
    /// </summary>
    public void SelectOutboundType(RuleOutboundType type)
    {
        OutboundType = type;
        if (type != RuleOutboundType.Proxy)
            SelectProxyServer(null);
    }

    /// <summary>
    /// Marks the node with this tag as the chosen one and every other node as not chosen.
    /// </summary>
    public void SelectProxyServer(string? tag)
    {
        _selectedProxyTag = tag;
        foreach (var region in AllRegions)
        {
            foreach (var server in region.AutoServers.Concat(region.Countries.SelectMany(c => c.Servers)))
                server.IsSelected = tag != null && server.Tag == tag;
        }
    }

    /// <summary>
    /// Builds the regions from the profile's nodes: the automatic selection under
    /// "RuleEditProxyServers", then each node under its region and country, in profile order.
    /// </summary>
    private void LoadProxyServers()
    {
        AllRegions.Clear();
        var autoRegion = new RuleRegionGroupViewModel { RegionName = "RuleEditProxyServers" };
        var regions = new List<RuleRegionGroupViewModel>();
        var selectNode = _appStore.SelectNode;

        foreach (var tag in _appStore.GroupItems.Keys)
        {
            if (CountryCodeHelper.IsAutoSelectNode(tag))
            {
                autoRegion.AutoServers.Add(new ProxyServerItemViewModel
                {
                    Name = tag,
                    Tag = tag,
                    CleanName = CountryCodeHelper.CleanNodeName(tag),
                    IsAutoSelect = true,
                    SelectNodeCountryCode = CountryCodeHelper.ExtractCountryCode(selectNode),
                    SelectNodeCleanName = CountryCodeHelper.CleanNodeName(selectNode)
                });
                continue;
            }

            var countryCode = CountryCodeHelper.ExtractCountryCode(tag);
            var regionName = CountryCodeHelper.GetRegion(countryCode);
            var region = regions.FirstOrDefault(r => r.RegionName == regionName);
            if (region == null)
            {
                region = new RuleRegionGroupViewModel { RegionName = regionName };
                regions.Add(region);
            }
            var country = region.Countries.FirstOrDefault(c => c.CountryCode == countryCode);
            if (country == null)
            {
                country = new RuleCountryGroupViewModel
                {
                    CountryCode = countryCode,
                    CountryName = _appStore.NodeTranslate?.GetValueOrDefault(countryCode) ?? countryCode
                };
                region.Countries.Add(country);
            }
            var cleanName = CountryCodeHelper.CleanNodeName(tag);
            country.Servers.Add(new ProxyServerItemViewModel
            {
                Name = cleanName,
                Tag = tag,
                CleanName = cleanName,
                CountryCode = countryCode
            });
        }

        if (autoRegion.AutoServers.Count > 0)
            AllRegions.Add(autoRegion);
        foreach (var region in regions)
            AllRegions.Add(region);
    }

    /// <summary>
    /// Stores the rule as pending add or update, pushes it to the server, tells the rule list and
    /// goes back to it. A proxy choice without a node saves nothing.
    /// </summary>
    private async Task SaveAsync()
    {
        var outbound = OutboundType switch
        {
            RuleOutboundType.Direct => "direct",
            RuleOutboundType.Reject => "reject",
            _ => _selectedProxyTag
        };
        if (string.IsNullOrEmpty(outbound))
            return;

        try
        {
            IsLoading = true;
            if (_isNew)
                await _myRulesDbService.AddRuleAsync(_ruleId, RuleName, RuleIconUrl, outbound, _displayOrder);
            else
                await _myRulesDbService.UpdateRuleAsync(_ruleId, outbound);
            _logger.LogInformation("Rule {RuleId} saved with outbound {Outbound}", _ruleId, outbound);

            await _syncService.TriggerSyncAsync();
            _syncService.NotifyRulesChanged();

            // Back to the rule list, past the catalog when the rule was new.
            var stack = HostScreen.Router.NavigationStack;
            while (stack.Count > 1 && stack[^1] is not RuleListViewModel)
                stack.RemoveAt(stack.Count - 1);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Saving rule {RuleId} failed", _ruleId);
        }
        finally
        {
            IsLoading = false;
        }
    }
}
