/*
 * View model for a password-reset screen: checks the typed email locally, sends a reset request
 * off the UI thread, then either navigates back to the landing screen or shows an error. IsLoading
 * is the shared state; it disables ContinueCommand from the moment a request starts until the
 * finally block clears it, and every property change from the background task is marshalled
 * through the UI dispatcher.
 */
using ReactiveUI;
using System.Reactive;
using Avalonia.Threading;
using System.Net.Mail;
using System.Windows.Input;
using System;
using System.Threading.Tasks;
using ObneRix.Api;
using ObneRix.Core;
using ObneRix.Core.Common;
using ObneRix.Core.Resx;
using ObneRix.Core.Models.Responses;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Serilog;

namespace ObneRix.Desktop.ViewModels.Accounts
{
public class ForgotPasswordViewModel : ViewModelBase, IRoutableViewModel, IDisposable
{
    private readonly ILogger<ForgotPasswordViewModel> _logger;
    private string _email;
    private string _errorMessage;
    private bool _hasError;
    private bool _isLoading;
    private readonly ApiClient _apiClient;

    public string Email
    {
        get => _email;
        set => this.RaiseAndSetIfChanged(ref _email, value);
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        set => this.RaiseAndSetIfChanged(ref _errorMessage, value);
    }

    public bool HasError
    {
        get => _hasError;
        set => this.RaiseAndSetIfChanged(ref _hasError, value);
    }

    public bool IsLoading
    {
        get => _isLoading;
        set => this.RaiseAndSetIfChanged(ref _isLoading, value);
    }

    public ICommand GoBackCommand { get; }
    public ICommand ContinueCommand { get; }

    public string UrlPathSegment => "forgot_password";
    public IScreen HostScreen { get; }

    public ForgotPasswordViewModel(IScreen hostScreen, ILogger<ForgotPasswordViewModel> logger, ApiClient apiClient)
    {
        HostScreen = hostScreen;
        _logger = logger;
        _apiClient = apiClient;

        GoBackCommand = ReactiveCommand.Create(ExecuteGoBack);
        // Disabled while a request runs, so a second press sends no second request.
        ContinueCommand = ReactiveCommand.Create(ExecuteContinue, this.WhenAnyValue(x => x.IsLoading, loading => !loading));
    }

    private void ExecuteGoBack()
    {
        // A LandingViewModel is resolved from the service container, and Subscribe is required
        // because a ReactiveCommand's Execute observable does nothing until subscribed.
        var vm = App.Services.GetRequiredService<LandingViewModel>();
        HostScreen.Router.Navigate.Execute(vm).Subscribe();
    }

    public void Dispose()
    {}

    private void ExecuteContinue()
    {
        // Blank input is checked before format, so it gets its own message instead of the
        // invalid-email one.
        if (string.IsNullOrWhiteSpace(Email))
        {
            ErrorMessage = IxtalioUI.EnterEmailAddress;
            HasError = true;
            return;
        }

        if (!IsValidEmail(Email))
        {
            ErrorMessage = IxtalioUI.ErrorInvalidEmail;
            HasError = true;
            return;
        }

        // IsLoading is set before the task starts, so Continue is disabled at once.
        IsLoading = true;
        HasError = false;

        // The task's result is discarded, so the catch block is where failures get handled.
        _ = Task.Run(async () =>
        {
            try
            {
                var response = await _apiClient.GetApiService().ForgetPassword(new ForgetPasswordRequest {Email = Email});

                // Success needs both an HTTP success status and Forget equal to true; any other
                // Forget value falls to the error branch.
                if (response.IsSuccessStatusCode && response.Content.Forget == true)
                {
                    Log.Information("Password reset email sent successfully");
                    // Bound properties and navigation are changed on the UI thread.
                    await Dispatcher.UIThread.InvokeAsync(() =>
                    {
                        HasError = false;
                        ExecuteGoBack();
                    });
                }
                else
                {
                    await Dispatcher.UIThread.InvokeAsync(() =>
                    {
                        // The null-conditional chain passes null to the translator when the
                        // response carries no error message.
                        ErrorMessage = ServerErrorTranslator.Translate(response?.Content?.Error?.Message);
                        HasError = true;
                    });
                    Log.Information("Password reset failed");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error during password reset");
                await Dispatcher.UIThread.InvokeAsync(() =>
                {
                    ErrorMessage = IxtalioUI.NetworkError;
                    HasError = true;
                });
            }
            finally
            {
                // Runs after success, failure and exceptions alike, so Continue is always
                // re-enabled.
                await Dispatcher.UIThread.InvokeAsync(() => IsLoading = false);
            }
        });
    }
    private bool IsValidEmail(string email)
    {
        try
        {
            var addr = new MailAddress(email);
            return addr.Address == email;
        }
        catch
        {
            // A parse exception means the text is not a valid address.
            return false;
        }
    }
}
}
