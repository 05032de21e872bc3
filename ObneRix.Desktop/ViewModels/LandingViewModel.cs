/*
 * Drives the app's landing screen: Apple and Google sign-in, navigation to the register and login
 * screens, and links to the legal pages. Each OAuth command asks the API for an authorization URL
 * and passes it to the system browser through OpenUrl, or shows a message box when the request
 * fails. IsLoading is raised around each OAuth call and feeds the can-execute stream of both OAuth
 * commands, so neither can start while one is in progress. Navigation resolves the target view
 * model from the app's service container and pushes it onto the host screen's router.
 */
using System;
using System.Diagnostics;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ObneRix.Api;
using ObneRix.Core.Common;
using ObneRix.Core.Resx;
using ObneRix.Desktop.ViewModels.Accounts;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ReactiveUI;
using Serilog;
using Ursa.Controls;
using Avalonia;
using Splat;

namespace ObneRix.Desktop.ViewModels;

public class LandingViewModel : ViewModelBase, IRoutableViewModel, IEnableLogger {
    private readonly ILogger<LandingViewModel> _logger;
    /// <summary>
    /// The constructor sets this to true, and nothing else in this class changes it.
    /// </summary>
    private bool _isAnimating;
    private bool _isLoading;

    private readonly ApiClient _apiClient;
    public string UrlPathSegment => "landing";
    public IScreen HostScreen { get; }

    public string Title => IxtalioUI.WelcomeTitle;

    public bool IsAnimating {
        get => _isAnimating;
        set => this.RaiseAndSetIfChanged(ref _isAnimating, value);
    }

    public bool IsLoading {
        get => _isLoading;
        set => this.RaiseAndSetIfChanged(ref _isLoading, value);
    }

    public ReactiveCommand<Unit, Unit> AppleSignInCommand { get; }
    public ReactiveCommand<Unit, Unit> GoogleSignInCommand { get; }
    public ReactiveCommand<Unit, Unit> SignUpCommand { get; }
    public ReactiveCommand<Unit, Unit> SignInCommand { get; }
    public ReactiveCommand<Unit, Unit> OpenTermsOfServiceCommand { get; }
    public ReactiveCommand<Unit, Unit> OpenPrivacyPolicyCommand { get; }

    public LandingViewModel(IScreen hostScreen, ILogger<LandingViewModel> logger, ApiClient apiClient) {
        _logger = logger;
        HostScreen = hostScreen;
        _apiClient = apiClient;
        _logger.LogInformation("LandingViewModel construct");
        IsAnimating = true;

        // WhenAnyValue emits the current IsLoading value first and then every change, so both
        // OAuth commands start enabled and are disabled while a request is running.
        var canExecuteLoginCommands =
            this.WhenAnyValue(x => x.IsLoading)
                .Select(loading => !loading);
                
        AppleSignInCommand = ReactiveCommand.CreateFromTask(
            AppleSignInAsync,
            canExecuteLoginCommands);
        GoogleSignInCommand = ReactiveCommand.CreateFromTask(
            GoogleSignInAsync,
            canExecuteLoginCommands);
        // These four commands have no can-execute stream, so they stay enabled during an OAuth
        // request.
        SignUpCommand = ReactiveCommand.Create(SignUp);
        SignInCommand = ReactiveCommand.Create(SignIn);
        OpenTermsOfServiceCommand = ReactiveCommand.Create(OpenTermsOfService);
        OpenPrivacyPolicyCommand = ReactiveCommand.Create(OpenPrivacyPolicy);
    }

    /// <summary>
    /// Hands the URL to the operating system's default handler: shell execute on Windows, open on
    /// macOS and xdg-open on Linux. On any other platform it does nothing. Launch errors are logged
    /// and swallowed, so a command that calls this does not fault.
    /// </summary>
    private void OpenUrl(string url) {
        try {
            if (OperatingSystem.IsWindows()) {
                Process.Start(new ProcessStartInfo {
                    FileName = url,
                    UseShellExecute = true
                });
            }
            else if (OperatingSystem.IsMacOS()) {
                Process.Start("open", url);
            }
            else if (OperatingSystem.IsLinux()) {
                Process.Start("xdg-open", url);
            }
        }
        catch (Exception ex) {
            _logger.LogError(ex, "Failed to open URL: {Url}", url);
        }
    }

    private async Task AppleSignInAsync()
    {
        try {
            // This is set inside the try block so that the finally block always clears it and
            // re-enables both OAuth commands, even after an exception.
            IsLoading = true;

            var apiService = _apiClient.GetApiService();

            var redirectUrl = "https://api.vendor.example/oauth/apple/callback?token=";
            var response = await apiService.AppleLogin(new GoogleLoginRequest {
                RedirectUrl = redirectUrl
            });

            // The browser opens only if the response has a success status and a non-empty OpenUrl
            // that StringEx.IsValidUrl accepts. Any other result, including null content, goes to
            // the error branch.
            if (response is { IsSuccessStatusCode: true, Content.OpenUrl: { } authUrl }
                && !string.IsNullOrEmpty(authUrl)
                && StringEx.IsValidUrl(authUrl)) {
                OpenUrl(authUrl);
            }
            else {
                // The null-conditional chain passes null to the translator when the response has
                // no error message, and the translator chooses the text to show.
                var message = ServerErrorTranslator.Translate(response?.Content?.Error?.Message);
                Log.Error("Apple login failed: {Error}", message);
                await MessageBox.ShowAsync(message, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
            }
        }
        catch (Exception ex) {
            // Exceptions thrown by the request are shown as the generic network error, not as a
            // server message.
            Log.Error(ex, "Apple login exception");
            await MessageBox.ShowAsync(IxtalioUI.NetworkError, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
        }
        finally {
            IsLoading = false;
        }
    }

    private async Task GoogleSignInAsync()
    {
        try {
            IsLoading = true;

            var apiService = _apiClient.GetApiService();

            // This mirrors the Apple flow and differs only in the API call, the redirect URL and
            // the log text.
            var redirectUrl = "https://api.vendor.example/oauth/google/callback?token=";
            var response = await apiService.GoogleLogin(new GoogleLoginRequest {
                RedirectUrl = redirectUrl
            });

            if (response is { IsSuccessStatusCode: true, Content.OpenUrl: { } authUrl }
                && !string.IsNullOrEmpty(authUrl)
                && StringEx.IsValidUrl(authUrl)) {
                OpenUrl(authUrl);
            }
            else {
                var message = ServerErrorTranslator.Translate(response?.Content?.Error?.Message);
                Log.Error("Google login failed: {Error}", message);
                await MessageBox.ShowAsync(message, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
            }
        }
        catch (Exception ex) {
            Log.Error(ex, "Google login exception");
            await MessageBox.ShowAsync(IxtalioUI.NetworkError, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
        }
        finally {
            IsLoading = false;
        }
    }

    private void SignUp() {
        var registerViewModel = App.Services.GetRequiredService<RegisterViewModel>();
        // Execute returns an observable that does nothing until it is subscribed to, so without
        // Subscribe the navigation would not happen.
        HostScreen.Router.Navigate.Execute(registerViewModel).Subscribe();
    }

    private void SignIn() {
        var loginViewModel = App.Services.GetRequiredService<LoginViewModel>();
        HostScreen.Router.Navigate.Execute(loginViewModel).Subscribe();
    }

    private void OpenTermsOfService() {
        OpenUrl("https://docs.vendor.example/legal/terms-of-use");
    }

    private void OpenPrivacyPolicy() {
        OpenUrl("https://docs.vendor.example/legal/privacy-policy");
    }
}
