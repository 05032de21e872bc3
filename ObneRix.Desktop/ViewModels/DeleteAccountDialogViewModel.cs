/*
 * Runs a two-step account deletion dialog. The first step sends the password to request deletion,
 * and on acceptance the dialog switches to the second step, where the user enters a verification
 * code to confirm. Both commands share the Password, VerificationCode, IsStep1 and IsLoading
 * state, and each is enabled only by its own validation observable. Confirmation can only follow a
 * successful first request, because only that request leaves step 1, and a confirmed deletion is
 * reported through RequestClose. While the view is active, a language-change subscription
 * re-raises every text property.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ObneRix.Api;
using ObneRix.Core.Common;
using ObneRix.Core.Models.Responses;
using ObneRix.Core.Resx;
using ObneRix.Services;
using ObneRix.Store;
using Microsoft.Extensions.Logging;
using ReactiveUI;
using Refit;
using Ursa.Controls;

namespace ObneRix.Desktop.ViewModels;

public class DeleteAccountDialogViewModel : ReactiveObject, IActivatableViewModel
{
    private readonly ILogger<DeleteAccountDialogViewModel> _logger;
    private readonly ApiClient _apiClient;
    private readonly AppStore _appStore;

    private string _password = string.Empty;
    public string Password
    {
        get => _password;
        set => this.RaiseAndSetIfChanged(ref _password, value);
    }

    private string _verificationCode = string.Empty;
    public string VerificationCode
    {
        get => _verificationCode;
        set => this.RaiseAndSetIfChanged(ref _verificationCode, value);
    }

    /// <summary>
    /// Starts true so the dialog opens on the password step.
    /// </summary>
    private bool _isStep1 = true;
    public bool IsStep1
    {
        get => _isStep1;
        set => this.RaiseAndSetIfChanged(ref _isStep1, value);
    }

    /// <summary>
    /// IsStep2 is computed and raises no change of its own, so every write to IsStep1 must be
    /// followed by raising IsStep2, as NextStepCommand and BackCommand do.
    /// </summary>
    public bool IsStep2 => !IsStep1;

    /// <summary>
    /// Set by both request commands and cleared in their finally blocks, so it also resets after an
    /// error message or an exception.
    /// </summary>
    private bool _isLoading;
    public bool IsLoading
    {
        get => _isLoading;
        set => this.RaiseAndSetIfChanged(ref _isLoading, value);
    }

    // Loc properties
    public string DeleteAccountTitleText => IxtalioUI.DeleteAccountTitle;
    public string DeleteAccountWarningText => IxtalioUI.DeleteAccountWarning;
    public string VerifyAccountDeletionText => IxtalioUI.VerifyAccountDeletion;
    public string VerificationCodeSentText => IxtalioUI.VerificationCodeSent;
    public string PasswordText => IxtalioUI.Password;
    public string EnterPasswordText => IxtalioUI.PasswordPlaceholder;
    public string VerificationCodeText => IxtalioUI.VerificationCode;
    public string EnterVerificationCodeText => IxtalioUI.EnterVerificationCode;
    public string NextStepText => IxtalioUI.NextStep;
    public string DeleteText => IxtalioUI.Delete;
    public string BackText => IxtalioUI.Back;

    /// <summary>
    /// Emits true only for a password that is not blank and has at least 6 characters; for example
    /// "abc12" gives false and "abc123" gives true. Whitespace counts toward the length once the
    /// text is not all whitespace.
    /// </summary>
    public IObservable<bool> CanProceedToStep2 { get; }
    /// <summary>
    /// Uses the same rule as the password check, applied to VerificationCode.
    /// </summary>
    public IObservable<bool> CanDeleteAccount { get; }

    public ReactiveCommand<Unit, Unit> NextStepCommand { get; }
    public ReactiveCommand<Unit, Unit> DeleteAccountCommand { get; }
    public ReactiveCommand<Unit, Unit> BackCommand { get; }

    /// <summary>
    /// The view's activation and deactivation bound the language subscription set up in the
    /// constructor.
    /// </summary>
    public ViewModelActivator Activator { get; } = new();

    /// <summary>
    /// Raised with true only after the deletion is confirmed and the success message has been
    /// dismissed.
    /// </summary>
    public event Action<bool>? RequestClose;

    public DeleteAccountDialogViewModel(
        ILogger<DeleteAccountDialogViewModel> logger,
        ApiClient apiClient,
        AppStore appStore)
    {
        _logger = logger;
        _apiClient = apiClient;
        _appStore = appStore;

        // The text properties read the resource class on each get. Bindings only refresh when a
        // change is raised for each one, so a new text property needs a line here too. The
        // subscription lasts while the dialog is open.
        this.WhenActivated(disposables => LanguageService.Instance.LanguageChanged
            .Subscribe(_ =>
            {
                // Trigger property changes for all localized properties
                this.RaisePropertyChanged(nameof(DeleteAccountTitleText));
                this.RaisePropertyChanged(nameof(DeleteAccountWarningText));
                this.RaisePropertyChanged(nameof(VerifyAccountDeletionText));
                this.RaisePropertyChanged(nameof(VerificationCodeSentText));
                this.RaisePropertyChanged(nameof(PasswordText));
                this.RaisePropertyChanged(nameof(EnterPasswordText));
                this.RaisePropertyChanged(nameof(VerificationCodeText));
                this.RaisePropertyChanged(nameof(EnterVerificationCodeText));
                this.RaisePropertyChanged(nameof(NextStepText));
                this.RaisePropertyChanged(nameof(DeleteText));
                this.RaisePropertyChanged(nameof(BackText));
            })
            .DisposeWith(disposables));

        // Step 1 validation: password required
        CanProceedToStep2 = this.WhenAnyValue(x => x.Password)
            .Select(password => !string.IsNullOrWhiteSpace(password) && password.Length >= 6);

        // Step 2 validation: verification code required
        CanDeleteAccount = this.WhenAnyValue(x => x.VerificationCode)
            .Select(code => !string.IsNullOrWhiteSpace(code) && code.Length >= 6);

        // Runs only while CanProceedToStep2 is true, and ReactiveCommand also keeps it from
        // running again while a request is still pending.
        NextStepCommand = ReactiveCommand.CreateFromTask(async () =>
        {
            IsLoading = true;
            try
            {
                var apiService = _apiClient.GetApiService();
                var request = new DeleteAccountRequest
                {
                    Password = Password
                };

                var response = await apiService.DeleteAccount(request);
                
                // Success needs both an HTTP success status and an error code of exactly 0; a
                // missing body or error object yields null, which is not 0, so it takes the
                // failure branch.
                if (response.IsSuccessStatusCode && response.Content?.Error?.Code == 0)
                {
                    // First request succeeded, move to step 2
                    IsStep1 = false;
                    // Without this line, bindings to IsStep2 would keep showing the old step.
                    this.RaisePropertyChanged(nameof(IsStep2));
                }
                else
                {
                    // A non-success status or error code shows the server's message, translated for
                    // the current language. The move to step 2 happens only on success.
                    var errorMessage = ServerErrorTranslator.Translate(response.Content?.Error?.Message);
                    await MessageBox.ShowAsync(errorMessage, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the request, including transport failures, are logged and shown
                // as a generic network error. The dialog stays on step 1 so the user can retry.
                _logger.LogError(ex, "Failed to verify password and send verification code");
                await MessageBox.ShowAsync(IxtalioUI.NetworkError, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
            }
            finally
            {
                IsLoading = false;
            }
        }, CanProceedToStep2);

        // Sends the verification code entered in step 2; it is enabled only by CanDeleteAccount.
        DeleteAccountCommand = ReactiveCommand.CreateFromTask(async () =>
        {
            IsLoading = true;
            try
            {
                var apiService = _apiClient.GetApiService();
                var request = new ConfirmDeleteRequest
                {
                    AuthCode = VerificationCode
                };

                var response = await apiService.ConfirmDeleteAccount(request);
                
                // Uses the same rule as step 1, HTTP success together with error code 0, to decide
                // whether deletion went through.
                if (response.IsSuccessStatusCode && response?.Content?.Error?.Code == 0 && response != null)
                {
                    // Success - account deleted
                    await MessageBox.ShowAsync(IxtalioUI.AccountDeletedSuccess, IxtalioUI.SuccessTitle, MessageBoxIcon.Success);
                    
                    _logger.LogInformation("Account deletion confirmed successfully");
                    
                    // Runs only after the awaited success message box has closed, so the owner
                    // closes the dialog after the user has seen the confirmation.
                    RequestClose?.Invoke(true);
                }
                else
                {
                    // On failure the dialog stays on step 2 with the entered code intact, so the
                    // user can correct the code and retry.
                    var errorMessage = ServerErrorTranslator.Translate(response.Content?.Error?.Message);
                    await MessageBox.ShowAsync(errorMessage, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to delete account");
                await MessageBox.ShowAsync(IxtalioUI.NetworkError, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
            }
            finally
            {
                IsLoading = false;
            }
        }, CanDeleteAccount);

        // Returns to the password step and clears both inputs. NextStepCommand then stays disabled
        // until a password of at least 6 characters is typed again, and a fresh first request is
        // needed before confirmation.
        BackCommand = ReactiveCommand.Create(() =>
        {
            IsStep1 = true;
            this.RaisePropertyChanged(nameof(IsStep2));
            VerificationCode = string.Empty;
            Password = string.Empty;
        });
    }
}
