using System.Reactive;
using Microsoft.Extensions.Logging;
using ObneRix.Api;
using ObneRix.Core.Common;
using ObneRix.Core.Resx;
using ReactiveUI;
using Ursa.Controls;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// Backs the change password dialog: the current and the new password go to the ChangePassword
/// API. RequestClose is raised with true once the password is changed, and the account settings
/// view then signs the user out.
/// </summary>
public class ChangePasswordDialogViewModel : ViewModelBase
{
    private readonly ILogger<ChangePasswordDialogViewModel> _logger;
    private readonly ApiClient _apiClient;
    private readonly ObservableAsPropertyHelper<bool> _canSubmit;

    private string _currentPassword = string.Empty;
    public string CurrentPassword
    {
        get => _currentPassword;
        set => this.RaiseAndSetIfChanged(ref _currentPassword, value);
    }

    private string _newPassword = string.Empty;
    public string NewPassword
    {
        get => _newPassword;
        set => this.RaiseAndSetIfChanged(ref _newPassword, value);
    }

    private string _confirmPassword = string.Empty;
    public string ConfirmPassword
    {
        get => _confirmPassword;
        set => this.RaiseAndSetIfChanged(ref _confirmPassword, value);
    }

    private bool _isLoading;
    public bool IsLoading
    {
        get => _isLoading;
        set => this.RaiseAndSetIfChanged(ref _isLoading, value);
    }

    /// <summary>
    /// True once all three fields are filled in.
    /// </summary>
    public bool CanSubmit => _canSubmit.Value;

    /// <summary>
    /// The hash code of the dialog window, set by the dialog.
    /// </summary>
    public int ToplevelHashCode { get; set; }

    public string TitleText => IxtalioUI.ChangePasswordTitle;
    public string DescriptionText => IxtalioUI.ChangePasswordDescription;
    public string CurrentPasswordWatermark => IxtalioUI.CurrentPasswordPlaceholder;
    public string NewPasswordWatermark => IxtalioUI.NewPasswordPlaceholder;
    public string ConfirmPasswordWatermark => IxtalioUI.ConfirmNewPassword;
    public string ChangePasswordButtonText => IxtalioUI.ConfirmChange;

    public ReactiveCommand<Unit, Unit> ChangePasswordCommand { get; }

    public event Action<bool>? RequestClose;

    public ChangePasswordDialogViewModel(ILogger<ChangePasswordDialogViewModel> logger, ApiClient apiClient)
    {
        _logger = logger;
        _apiClient = apiClient;

        var canSubmit = this.WhenAnyValue(x => x.CurrentPassword, x => x.NewPassword, x => x.ConfirmPassword,
            (current, newPassword, confirm) => !string.IsNullOrEmpty(current) && !string.IsNullOrEmpty(newPassword)
                                               && !string.IsNullOrEmpty(confirm));
        _canSubmit = canSubmit.ToProperty(this, x => x.CanSubmit);

        ChangePasswordCommand = ReactiveCommand.CreateFromTask(ChangePasswordAsync, canSubmit);
    }

    private async Task ChangePasswordAsync()
    {
        // The new password is checked here; the current one only the server can check.
        if (NewPassword.Length < 6)
        {
            await MessageBox.ShowAsync(IxtalioUI.ErrorPasswordTooShort, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
            return;
        }

        if (NewPassword != ConfirmPassword)
        {
            await MessageBox.ShowAsync(IxtalioUI.ErrorPasswordSame, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
            return;
        }

        IsLoading = true;
        try
        {
            var response = await _apiClient.GetApiService().ChangePassword(new ChangePasswordRequest
            {
                Password = CurrentPassword,
                NewPassword = NewPassword
            });

            if (response.IsSuccessStatusCode && response.Content?.Error?.Code == 0)
            {
                _logger.LogInformation("Password changed");
                await MessageBox.ShowAsync(IxtalioUI.PasswordChangedSuccess, IxtalioUI.SuccessTitle, MessageBoxIcon.Success);
                RequestClose?.Invoke(true);
            }
            else
            {
                var errorMessage = ServerErrorTranslator.Translate(response.Content?.Error?.Message);
                await MessageBox.ShowAsync(errorMessage, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to change the password");
            await MessageBox.ShowAsync(IxtalioUI.NetworkError, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
        }
        finally
        {
            IsLoading = false;
        }
    }
}
