using System.Reactive;
using System.Reactive.Disposables;
using Microsoft.Extensions.Logging;
using ObneRix.Api;
using ObneRix.Core.Resx;
using ObneRix.Services;
using ObneRix.Store;
using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The account settings screen: the signed-in account from AppStore.UserState, and signing out.
/// Its view opens the change password, bind e-mail, forgot password and delete account dialogs.
/// </summary>
public class AccountSettingsViewModel : ViewModelBase, IRoutableViewModel
{
    private readonly ILogger<AccountSettingsViewModel> _logger;
    private readonly ApiClient _apiClient;
    private readonly AppStore _appStore;

    public string UrlPathSegment => "account_settings";
    public IScreen HostScreen { get; }

    public string AccountTitle => IxtalioUI.AccountInformation;
    public string SecurityTitle => IxtalioUI.AccountOptions;
    public string ChangePasswordText => IxtalioUI.ChangePassword;
    public string ChangeText => IxtalioUI.Change;
    public string ForgotPasswordText => IxtalioUI.ForgotPassword;
    public string ResetText => IxtalioUI.Reset;
    public string BindEmailText => IxtalioUI.BindEmail;
    public string BindText => IxtalioUI.Bind;
    public string SessionTitle => IxtalioUI.SessionManagement;
    public string LogoutText => IxtalioUI.LogOut;
    public string DangerZoneTitle => IxtalioUI.DangerZone;
    public string DeleteAccountText => IxtalioUI.DeleteAccount;
    public string DeleteAccountDescription => IxtalioUI.DeleteAccountDescription;
    public string DeleteText => IxtalioUI.Delete;

    /// <summary>
    /// The account's e-mail address.
    /// </summary>
    public string DisplayName => _appStore.UserState.Email;

    /// <summary>
    /// The membership, and for a paid one the date it runs until.
    /// </summary>
    public string AccountDescription
    {
        get
        {
            var user = _appStore.UserState;
            if (!user.IsVip)
                return $"{IxtalioUI.Membership}: {IxtalioUI.MemberFree}";
            var description = $"{IxtalioUI.Membership}: {IxtalioUI.MemberPaid}";
            return string.IsNullOrEmpty(user.VipExpiry) ? description : $"{description} · {IxtalioUI.DrawerValidThru} {user.VipExpiry}";
        }
    }

    /// <summary>
    /// An account with no e-mail address: it can only bind one.
    /// </summary>
    public bool IsGuest => string.IsNullOrEmpty(_appStore.UserState.Email);

    public ReactiveCommand<Unit, Unit> LogoutCommand { get; }

    public AccountSettingsViewModel(IScreen hostScreen, ILogger<AccountSettingsViewModel> logger, ApiClient apiClient, AppStore appStore)
    {
        HostScreen = hostScreen;
        _logger = logger;
        _apiClient = apiClient;
        _appStore = appStore;

        LogoutCommand = ReactiveCommand.CreateFromTask(LogoutAsync);

        // The account and the texts follow the stored user state and the language while the
        // screen shows.
        this.WhenActivated(disposables =>
        {
            _appStore.WhenAnyValue(x => x.UserState)
                .Subscribe(_ => RaiseAll())
                .DisposeWith(disposables);
            LanguageService.Instance.LanguageChanged
                .Subscribe(_ => RaiseAll())
                .DisposeWith(disposables);
        });
    }

    /// <summary>
    /// An empty property name tells the bindings that every property changed.
    /// </summary>
    private void RaiseAll() => this.RaisePropertyChanged(string.Empty);

    /// <summary>
    /// Tells the server, then clears the user state; a failed request still signs out here.
    /// </summary>
    private async Task LogoutAsync()
    {
        try
        {
            await _apiClient.GetApiService().Signout();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Sign-out request failed");
        }
        await ClearUserState();
    }

    /// <summary>
    /// Clears the signed-in user and returns to Landing (MainViewModel also hides the menu); the
    /// view calls it after a password change or an account deletion.
    /// </summary>
    public async Task ClearUserState()
    {
        await _appStore.ClearUserState();
        _logger.LogInformation("User signed out");
        MessageBus.Current.SendMessage("NavigateToLanding");
    }
}
