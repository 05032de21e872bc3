/*
 * Holds one selectable rule entry's id, name, image, hash, url and selection state, each raising
 * change notifications when it changes. SelectCommand hands the current Id to the callback given
 * at construction.
 */
using System.Reactive;
using ReactiveUI;

namespace ObneRix.Desktop.ViewModels.Rules;

/// <summary>
/// 规则选择列表项ViewModel
/// </summary>
public class RuleSelectionItemViewModel : ReactiveObject
{
    private int _id;
    private string _name = string.Empty;
    private string? _img;
    private string? _hash;
    private string? _url;
    private bool _isSelected;

    public int Id
    {
        get => _id;
        set => this.RaiseAndSetIfChanged(ref _id, value);
    }

    public string Name
    {
        get => _name;
        set => this.RaiseAndSetIfChanged(ref _name, value);
    }

    public string? Img
    {
        get => _img;
        set => this.RaiseAndSetIfChanged(ref _img, value);
    }

    public string? Hash
    {
        get => _hash;
        set => this.RaiseAndSetIfChanged(ref _hash, value);
    }

    public string? Url
    {
        get => _url;
        set => this.RaiseAndSetIfChanged(ref _url, value);
    }

    public bool IsSelected
    {
        get => _isSelected;
        set => this.RaiseAndSetIfChanged(ref _isSelected, value);
    }

    public ReactiveCommand<Unit, Unit> SelectCommand { get; }

    public RuleSelectionItemViewModel(Action<int> onSelect)
    {
        // Id is read when the command runs, not when it is built, so the callback receives the
        // latest Id. A null callback makes the command do nothing.
        SelectCommand = ReactiveCommand.Create(() => onSelect?.Invoke(Id));
    }
}
