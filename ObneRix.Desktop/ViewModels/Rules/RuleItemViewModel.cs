using System.Reactive;
using ReactiveUI;

namespace ObneRix.Desktop.ViewModels.Rules;

/// <summary>
/// One rule of the user's list: Outbound is the text shown, RawOutbound the stored value
/// ("direct", "reject" or a node tag); the outbound flags and names drive the row's right side.
/// </summary>
public class RuleItemViewModel : ReactiveObject
{
    private int _id;
    private string _name = string.Empty;
    private string? _img;
    private string _outbound = string.Empty;
    private string? _rawOutbound;
    private int _displayOrder;
    private bool _isOutboundDirect;
    private bool _isOutboundReject;
    private bool _isOutboundProxy;
    private bool _isOutboundAutoSelect;
    private string _outboundCountryCode = string.Empty;
    private string _outboundCleanName = string.Empty;
    private string _outboundSelectNodeCountryCode = string.Empty;
    private string _outboundSelectNodeCleanName = string.Empty;
    private bool _canMoveUp;
    private bool _canMoveDown;
    private bool _isSelected;

    public int Id { get => _id; set => this.RaiseAndSetIfChanged(ref _id, value); }
    public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }
    public string? Img { get => _img; set => this.RaiseAndSetIfChanged(ref _img, value); }
    public string Outbound { get => _outbound; set => this.RaiseAndSetIfChanged(ref _outbound, value); }
    public string? RawOutbound { get => _rawOutbound; set => this.RaiseAndSetIfChanged(ref _rawOutbound, value); }
    public int DisplayOrder { get => _displayOrder; set => this.RaiseAndSetIfChanged(ref _displayOrder, value); }
    public bool IsOutboundDirect { get => _isOutboundDirect; set => this.RaiseAndSetIfChanged(ref _isOutboundDirect, value); }
    public bool IsOutboundReject { get => _isOutboundReject; set => this.RaiseAndSetIfChanged(ref _isOutboundReject, value); }
    public bool IsOutboundProxy { get => _isOutboundProxy; set => this.RaiseAndSetIfChanged(ref _isOutboundProxy, value); }
    public bool IsOutboundAutoSelect { get => _isOutboundAutoSelect; set => this.RaiseAndSetIfChanged(ref _isOutboundAutoSelect, value); }
    public string OutboundCountryCode { get => _outboundCountryCode; set => this.RaiseAndSetIfChanged(ref _outboundCountryCode, value); }
    public string OutboundCleanName { get => _outboundCleanName; set => this.RaiseAndSetIfChanged(ref _outboundCleanName, value); }
    public string OutboundSelectNodeCountryCode { get => _outboundSelectNodeCountryCode; set => this.RaiseAndSetIfChanged(ref _outboundSelectNodeCountryCode, value); }
    public string OutboundSelectNodeCleanName { get => _outboundSelectNodeCleanName; set => this.RaiseAndSetIfChanged(ref _outboundSelectNodeCleanName, value); }
    public bool CanMoveUp { get => _canMoveUp; set => this.RaiseAndSetIfChanged(ref _canMoveUp, value); }
    public bool CanMoveDown { get => _canMoveDown; set => this.RaiseAndSetIfChanged(ref _canMoveDown, value); }
    public bool IsSelected { get => _isSelected; set => this.RaiseAndSetIfChanged(ref _isSelected, value); }

    public ReactiveCommand<Unit, Unit> EditCommand { get; }

    /// <summary>
    /// onEdit receives the rule's Id when the row is clicked.
    /// </summary>
    public RuleItemViewModel(Action<int> onEdit)
    {
        EditCommand = ReactiveCommand.Create(() => onEdit?.Invoke(Id));
    }
}
