/*
 * Holds the bindable data for a three-level list: a region owns country groups plus a separate
 * list of auto servers, and each country group owns proxy server items. Server items raise change
 * notifications through ReactiveUI when a property set changes its value. Country groups start
 * expanded and flip that state through a command, while their single/multi flags are derived from
 * the server count.
 */
using ReactiveUI;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;

namespace ObneRix.Desktop.ViewModels.Rules;

public class ProxyServerItemViewModel : ReactiveObject
{
    private string _name;
    private string _tag;
    private string _cleanName;
    private string _countryCode;
    private bool _isAutoSelect;
    private string _selectNodeCountryCode;
    private string _selectNodeCleanName;
    private bool _isSelected;

    public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }
    public string Tag { get => _tag; set => this.RaiseAndSetIfChanged(ref _tag, value); }
    public string CleanName { get => _cleanName; set => this.RaiseAndSetIfChanged(ref _cleanName, value); }
    public string CountryCode { get => _countryCode; set => this.RaiseAndSetIfChanged(ref _countryCode, value); }
    public bool IsAutoSelect { get => _isAutoSelect; set => this.RaiseAndSetIfChanged(ref _isAutoSelect, value); }
    public string SelectNodeCountryCode { get => _selectNodeCountryCode; set => this.RaiseAndSetIfChanged(ref _selectNodeCountryCode, value); }
    public string SelectNodeCleanName { get => _selectNodeCleanName; set => this.RaiseAndSetIfChanged(ref _selectNodeCleanName, value); }
    public bool IsSelected { get => _isSelected; set => this.RaiseAndSetIfChanged(ref _isSelected, value); }
}

public class RuleCountryGroupViewModel : ReactiveObject
{
    private bool _isExpanded = true;

    public string CountryCode { get; set; } = string.Empty;
    public string CountryName { get; set; } = string.Empty;
    public ObservableCollection<ProxyServerItemViewModel> Servers { get; } = new();

    /// <summary>
    /// Computed from the current count on each read: 0 servers makes both flags false, 1 makes
    /// IsSingleNode true, 3 makes IsMultiNode true.
    /// </summary>
    public bool IsSingleNode => Servers.Count == 1;

    public bool IsMultiNode => Servers.Count > 1;

    public bool IsExpanded { get => _isExpanded; set => this.RaiseAndSetIfChanged(ref _isExpanded, value); }
    public ReactiveCommand<Unit, Unit> ToggleExpandCommand { get; }

    public RuleCountryGroupViewModel()
    {
        // Each execution inverts IsExpanded, and the setter raises a notification because the new
        // value always differs.
        ToggleExpandCommand = ReactiveCommand.Create(() => { IsExpanded = !IsExpanded; });
    }
}

public class RuleRegionGroupViewModel : ReactiveObject
{
    public string RegionName { get; set; } = string.Empty;
    public ObservableCollection<RuleCountryGroupViewModel> Countries { get; } = new();
    public ObservableCollection<ProxyServerItemViewModel> AutoServers { get; } = new();

    /// <summary>
    /// Exact, case-sensitive comparison, so any other RegionName, including the default empty
    /// string, gives false.
    /// </summary>
    public bool IsAutoRegion => RegionName == "RuleEditProxyServers";
}
