using System.Reactive;
using Microsoft.Extensions.Logging;
using ObneRix.Api;
using ObneRix.Core.Common;
using ObneRix.Core.Resx;
using ReactiveUI;
using Ursa.Controls;

namespace ObneRix.Desktop.ViewModels.Accounts;

/// <summary>
/// Backs the bind e-mail dialog: links an e-mail address and a password to the signed-in account.
/// RequestClose is raised with true once the server has linked it.
/// </summary>
public class BindEmailDialogViewModel : ViewModelBase
{
    private readonly ILogger<BindEmailDialogViewModel> _logger;
    private readonly ApiClient _apiClient;
    private readonly ObservableAsPropertyHelper<bool> _canBindEmail;

    private string _email = string.Empty;
    public string Email
    {
        get => _email;
        set => this.RaiseAndSetIfChanged(ref _email, value);
    }

    private string _password = string.Empty;
    public string Password
    {
        get => _password;
        set => this.RaiseAndSetIfChanged(ref _password, value);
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
    public bool CanBindEmail => _canBindEmail.Value;

    public string DialogTitle => IxtalioUI.BindEmail;
    public string DialogDescription => IxtalioUI.BindEmailTip;
    public string EmailWatermark => IxtalioUI.EmailPlaceholder;
    public string PasswordWatermark => IxtalioUI.PasswordPlaceholder;
    public string ConfirmPasswordWatermark => IxtalioUI.ConfirmPasswordPlaceholder;
    public string BindButtonText => IxtalioUI.Bind;

    public ReactiveCommand<Unit, Unit> BindEmailCommand { get; }

    public event Action<bool>? RequestClose;

    public BindEmailDialogViewModel(ILogger<BindEmailDialogViewModel> logger, ApiClient apiClient)
    {
        _logger = logger;
        _apiClient = apiClient;

        var canBindEmail = this.WhenAnyValue(x => x.Email, x => x.Password, x => x.ConfirmPassword,
            (email, password, confirm) => !string.IsNullOrWhiteSpace(email) && !string.IsNullOrEmpty(password)
                                          && !string.IsNullOrEmpty(confirm));
        _canBindEmail = canBindEmail.ToProperty(this, x => x.CanBindEmail);

        BindEmailCommand = ReactiveCommand.CreateFromTask(BindEmailAsync, canBindEmail);
    }

    /// <summary>
    /// The first failed check shows its message and nothing is sent.
    /// </summary>
    private string? Validate()
    {
        if (!StringEx.IsValidEmail(Email))
            return IxtalioUI.ErrorInvalidEmail;
        if (Password.Length < 6)
            return IxtalioUI.ErrorPasswordTooShort;
        if (Password != ConfirmPassword)
            return IxtalioUI.ErrorPasswordSame;
        return null;
    }

    private async Task BindEmailAsync()
    {
        if (Validate() is { } message)
        {
            await MessageBox.ShowAsync(message, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
            return;
        }

        IsLoading = true;
        try
        {
            var response = await _apiClient.GetApiService().BindEmail(new BindEmailRequest
            {
                Email = Email,
                Password = Password
            });

            if (response.IsSuccessStatusCode && response.Content?.Error?.Code == 0)
            {
                _logger.LogInformation("E-mail bound");
                await MessageBox.ShowAsync(IxtalioUI.BindEmailSuccess, IxtalioUI.SuccessTitle, MessageBoxIcon.Success);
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
            _logger.LogError(ex, "Failed to bind the e-mail");
            await MessageBox.ShowAsync(IxtalioUI.NetworkError, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
        }
        finally
        {
            IsLoading = false;
        }
    }
}
