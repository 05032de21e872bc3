using System.Reactive;
using System.Reactive.Linq;
using Microsoft.Extensions.DependencyInjection;
using ObneRix.Business.Models;
using ObneRix.Core.Handlers;
using ObneRix.Core.Resx;
using ObneRix.Desktop.Managers;
using ObneRix.Desktop.ViewModels.Accounts;
using ObneRix.Services;
using ObneRix.Store;
using Protocol;
using ReactiveUI;
using Serilog;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The Home screen: the session fetch and its outcome, the VPN switch (driven through the VPN
/// service's pipe, following the "VpnOn"/"VpnOff" answers), the current server and the account.
/// One instance serves Home and the server list, which both fetch the session through it.
/// </summary>
public class HomeViewModel : ViewModelBase, IRoutableViewModel
{
    private readonly AppStore _appStore;
    private string _statusText = IxtalioUI.ConntionStatusDisconnected;
    private bool _isConnected;
    private bool _isBusy;
    private bool _isAutoSelect;
    private string _serverLabel = string.Empty;
    private string _countryCode = string.Empty;
    private string _serverName = string.Empty;

    public string UrlPathSegment => "home";
    public IScreen HostScreen { get; }

    public string ConnectionTitle => IxtalioUI.Status;
    public string ConnectionInfo => IsConnected ? IxtalioUI.ConntionStatusConnected : IxtalioUI.ConntionStatusDisconnected;
    public string ServerTitle => IxtalioUI.Nodes;
    public string AccountTitle => IxtalioUI.HomeAccount;
    public string LoginText => IxtalioUI.SignInNow;

    public bool IsLoggedIn => _appStore.UserState.IsLoggedIn;

    /// <summary>
    /// The e-mail and the membership of the signed-in account.
    /// </summary>
    public string AccountName => $"{_appStore.UserState.Email} · {(_appStore.UserState.IsVip ? IxtalioUI.MemberPaid : IxtalioUI.MemberFree)}";

    public string StatusText
    {
        get => _statusText;
        set => this.RaiseAndSetIfChanged(ref _statusText, value);
    }

    public bool IsConnected
    {
        get => _isConnected;
        set
        {
            this.RaiseAndSetIfChanged(ref _isConnected, value);
            this.RaisePropertyChanged(nameof(ConnectionInfo));
        }
    }

    /// <summary>
    /// True from a switch until the service answers.
    /// </summary>
    public bool IsBusy
    {
        get => _isBusy;
        set => this.RaiseAndSetIfChanged(ref _isBusy, value);
    }

    /// <summary>
    /// The tag of the node in use: the saved one, else the selector's first entry.
    /// </summary>
    public string CurrentNode => string.IsNullOrEmpty(_appStore.CurrentNode)
        ? _appStore.GroupItems.Keys.FirstOrDefault() ?? string.Empty
        : _appStore.CurrentNode;

    public bool IsAutoSelect
    {
        get => _isAutoSelect;
        set => this.RaiseAndSetIfChanged(ref _isAutoSelect, value);
    }

    public string ServerLabel
    {
        get => _serverLabel;
        set => this.RaiseAndSetIfChanged(ref _serverLabel, value);
    }

    public string CountryCode
    {
        get => _countryCode;
        set => this.RaiseAndSetIfChanged(ref _countryCode, value);
    }

    public string ServerName
    {
        get => _serverName;
        set => this.RaiseAndSetIfChanged(ref _serverName, value);
    }

    public ReactiveCommand<Unit, Unit> ToggleConnectionCommand { get; }
    public ReactiveCommand<Unit, Unit> SelectServerCommand { get; }
    public ReactiveCommand<Unit, Unit> OpenRulesCommand { get; }
    public ReactiveCommand<Unit, Unit> AccountCommand { get; }

    public HomeViewModel(IScreen hostScreen, AppStore appStore)
    {
        HostScreen = hostScreen;
        _appStore = appStore;

        ToggleConnectionCommand = ReactiveCommand.CreateFromTask(ToggleConnection);
        SelectServerCommand = ReactiveCommand.Create(() => OpenMenuEntry(1));
        OpenRulesCommand = ReactiveCommand.Create(() => OpenMenuEntry(3));
        AccountCommand = ReactiveCommand.Create(OpenAccount);

        _appStore.WhenAnyValue(x => x.CurrentNode, x => x.GroupItems, x => x.NodeTranslate)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ => UpdateServer());
        _appStore.WhenAnyValue(x => x.UserState)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ => UpdateAccount());

        MessageBus.Current.Listen<string>()
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(OnMessage);

        LanguageService.Instance.LanguageChanged.ObserveOn(RxApp.MainThreadScheduler).Subscribe(_ =>
        {
            foreach (var name in new[] { nameof(ConnectionTitle), nameof(ConnectionInfo), nameof(ServerTitle),
                         nameof(AccountTitle), nameof(LoginText), nameof(AccountName) })
                this.RaisePropertyChanged(name);
            UpdateServer();
        });
    }

    /// <summary>
    /// Fetches the session (profile, servers, account) and reports the outcome in StatusText.
    /// </summary>
    public async Task<FetchError> FetchSession()
    {
        StatusText = IxtalioUI.ConntionStatusProfileFetching;
        var error = await _appStore.FetchSession();
        if (error == FetchError.None)
            StatusText = IsConnected ? IxtalioUI.ConntionStatusConnected : IxtalioUI.ConntionStatusProfileLoaded;
        else
            StatusText = IxtalioUI.ConntionStatusProfileLoadFailed;
        return error;
    }

    /// <summary>
    /// Connects with a freshly fetched profile, or disconnects; the service's answer ends the busy
    /// state.
    /// </summary>
    private async Task ToggleConnection()
    {
        if (IsBusy)
            return;
        IsBusy = true;
        try
        {
            if (IsConnected)
            {
                StatusText = IxtalioUI.ConntionStatusDisconnecting;
                await PipeClientManager.Instance.WriteMessageAsync(new PipeCommand("Stop", ""));
                return;
            }

            if (await FetchSession() != FetchError.None)
            {
                IsBusy = false;
                this.RaisePropertyChanged(nameof(IsConnected));
                return;
            }
            StatusText = IxtalioUI.ConntionStatusConnecting;
            await PipeClientManager.Instance.WriteMessageAsync(new PipeCommand("Start", _appStore.ConfigFilePath));
        }
        catch (Exception ex)
        {
            Log.Error(ex, "VPN service did not take the command");
            IsBusy = false;
            StatusText = IsConnected ? IxtalioUI.ConntionStatusConnected : IxtalioUI.UnableToStartVpn;
            this.RaisePropertyChanged(nameof(IsConnected));
        }
    }

    private void OnMessage(string message)
    {
        switch (message)
        {
            case "VpnOn":
                IsBusy = false;
                IsConnected = true;
                StatusText = IxtalioUI.ConntionStatusConnected;
                // The profile's selector starts on its default; the saved node is put back.
                if (!string.IsNullOrEmpty(_appStore.CurrentNode))
                    _ = ClashApiHandler.Instance.ClashSetActiveProxy(_appStore.CurrentGroup, _appStore.CurrentNode);
                break;
            case "VpnOff":
                IsBusy = false;
                IsConnected = false;
                StatusText = IxtalioUI.ConntionStatusDisconnected;
                break;
            case "StartStopVpn":
                ToggleConnectionCommand.Execute().Subscribe();
                break;
            case "UpdateMenu":
                UpdateAccount();
                break;
        }
    }

    private void UpdateServer()
    {
        var node = CurrentNode;
        IsAutoSelect = CountryCodeHelper.IsAutoSelectNode(node);
        if (IsAutoSelect)
        {
            // Automatic selection picks among the nodes of the chosen region, if one is chosen.
            var region = _appStore.GetSystemRegion() ?? string.Empty;
            ServerLabel = IxtalioUI.Auto;
            CountryCode = region;
            ServerName = _appStore.NodeTranslate?.GetValueOrDefault(region.ToUpperInvariant()) ?? string.Empty;
        }
        else
        {
            ServerLabel = string.Empty;
            CountryCode = CountryCodeHelper.ExtractCountryCode(node);
            ServerName = CountryCodeHelper.CleanNodeName(node);
        }
        this.RaisePropertyChanged(nameof(CurrentNode));
    }

    private void UpdateAccount()
    {
        this.RaisePropertyChanged(nameof(IsLoggedIn));
        this.RaisePropertyChanged(nameof(AccountName));
    }

    /// <summary>
    /// Signed in, the account card opens the account settings; otherwise the sign-in screen.
    /// </summary>
    private void OpenAccount()
    {
        if (IsLoggedIn)
            OpenMenuEntry(2);
        else
            HostScreen.Router.Navigate.Execute(App.Services.GetRequiredService<LoginViewModel>()).Subscribe();
    }

    private void OpenMenuEntry(int index)
    {
        if (HostScreen is MainViewModel main)
            main.SelectedMenuIndex = index;
    }
}
