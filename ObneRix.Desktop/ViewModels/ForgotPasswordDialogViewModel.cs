using System.Reactive;
using Microsoft.Extensions.Logging;
using ObneRix.Api;
using ObneRix.Core.Common;
using ObneRix.Core.Resx;
using ReactiveUI;
using Ursa.Controls;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// Backs the forgot password dialog of the account settings: sends a reset request for the
/// e-mail address, as the routed ForgotPasswordViewModel does. RequestClose is raised with true
/// once the server has sent the reset mail.
/// </summary>
public class ForgotPasswordDialogViewModel : ViewModelBase
{
    private readonly ILogger<ForgotPasswordDialogViewModel> _logger;
    private readonly ApiClient _apiClient;

    private string _email = string.Empty;
    public string Email
    {
        get => _email;
        set => this.RaiseAndSetIfChanged(ref _email, value);
    }

    private bool _isSending;
    public bool IsSending
    {
        get => _isSending;
        set => this.RaiseAndSetIfChanged(ref _isSending, value);
    }

    public string DialogTitle => IxtalioUI.ForgotPasswordTitle;
    public string DialogSubtitle => IxtalioUI.ResetPasswordInstructions;
    public string EmailLabel => IxtalioUI.EmailLabel;
    public string EmailWatermark => IxtalioUI.EmailPlaceholder;
    public string SendButtonText => IxtalioUI.SendResetLink;

    public ReactiveCommand<Unit, Unit> SendResetCommand { get; }

    public event Action<bool>? RequestClose;

    public ForgotPasswordDialogViewModel(ILogger<ForgotPasswordDialogViewModel> logger, ApiClient apiClient)
    {
        _logger = logger;
        _apiClient = apiClient;

        SendResetCommand = ReactiveCommand.CreateFromTask(SendResetAsync);
    }

    private async Task SendResetAsync()
    {
        // Empty input gets its own message before the format check, and no request is sent.
        if (string.IsNullOrWhiteSpace(Email))
        {
            await MessageBox.ShowAsync(IxtalioUI.EnterEmailAddress, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
            return;
        }

        if (!StringEx.IsValidEmail(Email))
        {
            await MessageBox.ShowAsync(IxtalioUI.ErrorInvalidEmail, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
            return;
        }

        IsSending = true;
        try
        {
            var response = await _apiClient.GetApiService().ForgetPassword(new ForgetPasswordRequest { Email = Email });

            // As in ForgotPasswordViewModel, success needs both an HTTP success status and Forget.
            if (response.IsSuccessStatusCode && response.Content?.Forget == true)
            {
                _logger.LogInformation("Password reset email sent");
                await MessageBox.ShowAsync(IxtalioUI.PasswordResetEmailInstructions, IxtalioUI.PasswordResetEmailSent, MessageBoxIcon.Success);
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
            _logger.LogError(ex, "Error during password reset");
            await MessageBox.ShowAsync(IxtalioUI.NetworkError, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
        }
        finally
        {
            IsSending = false;
        }
    }
}
