using System.Collections.ObjectModel;
using System.Reactive;
using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// One node of the server list: its tag, shown name, country, last delay in milliseconds (0 when
/// not measured) and whether it is the node in use.
/// </summary>
public class ServerItemViewModel : ReactiveObject
{
    private int _delay;
    private bool _isSelected;

    public string Tag { get; }
    public string Name { get; }
    public string CountryCode { get; }
    public string CountryName { get; }

    public int Delay
    {
        get => _delay;
        set => this.RaiseAndSetIfChanged(ref _delay, value);
    }

    public bool IsSelected
    {
        get => _isSelected;
        set => this.RaiseAndSetIfChanged(ref _isSelected, value);
    }

    public ReactiveCommand<Unit, Unit> SelectCommand { get; }

    public ServerItemViewModel(string tag, string name, string countryCode, string countryName, Func<ServerItemViewModel, Task> select)
    {
        Tag = tag;
        Name = name;
        CountryCode = countryCode;
        CountryName = countryName;
        SelectCommand = ReactiveCommand.CreateFromTask(() => select(this));
    }
}

/// <summary>
/// The nodes of one country; a country with several nodes folds them under its header.
/// </summary>
public class CountryGroupViewModel : ReactiveObject
{
    private bool _isExpanded;

    public string CountryCode { get; }
    public string CountryName { get; }
    public ObservableCollection<ServerItemViewModel> Servers { get; } = new();

    /// <summary>
    /// Read when the group is shown; the servers are all added before that.
    /// </summary>
    public bool HasMultipleServers => Servers.Count > 1;
    public bool IsSingleServer => Servers.Count == 1;

    public bool IsExpanded
    {
        get => _isExpanded;
        set => this.RaiseAndSetIfChanged(ref _isExpanded, value);
    }

    public ReactiveCommand<Unit, Unit> ToggleExpandCommand { get; }

    public CountryGroupViewModel(string countryCode, string countryName)
    {
        CountryCode = countryCode;
        CountryName = countryName;
        ToggleExpandCommand = ReactiveCommand.Create(() => { IsExpanded = !IsExpanded; });
    }
}

/// <summary>
/// One region of the server list, named by its key (see RegionToLocalizedConverter): the
/// automatic-selection region holds its entries in Servers, the others their countries.
/// </summary>
public class RegionGroupViewModel : ReactiveObject
{
    public string Region { get; }
    public bool IsAutoRegion => Region == ServerListViewModel.AutoRegion;
    public ObservableCollection<ServerItemViewModel> Servers { get; } = new();
    public ObservableCollection<CountryGroupViewModel> Countries { get; } = new();

    public RegionGroupViewModel(string region)
    {
        Region = region;
    }
}
