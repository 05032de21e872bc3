/*
 * Handles account sign-up. ExecuteRegisterAsync validates the inputs in a fixed order, and the
 * first failure sets ErrorMessage and HasError. Valid input is sent to the signup API. An error
 * reported by the server, or a request that throws, is shown in a message box rather than through
 * ErrorMessage. A successful reply with a token is stored in AppStore after its state is cleared,
 * and the app then navigates to Home with the menu visible.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia.Threading;
using ObneRix.Api;
using ObneRix.Core.Resx;
using ObneRix.Store;
using Ursa.Controls;
using Microsoft.Extensions.Logging;
using ReactiveUI;
using Serilog;

namespace ObneRix.Desktop.ViewModels.Accounts
{
	using System.Windows.Input;
	using Microsoft.Extensions.DependencyInjection;
	using ObneRix.Core.Common;
	using Serilog;
	using Ursa.Controls;
	using Avalonia.Threading;

	public class RegisterViewModel : ViewModelBase, IRoutableViewModel
	{
		private readonly ILogger<RegisterViewModel> _logger;
		/// <summary>
		/// These fields have no initializer, so Email, Password and ConfirmPassword start as null
		/// until the view binds them; the IsNullOrWhiteSpace checks accept null.
		/// </summary>
		private string _email;
		private string _password;
		private string _confirmPassword;
		private string _errorMessage;
		private bool _hasError;
		private bool _isLoading;

		private readonly ApiClient _apiClient;
		private readonly AppStore _appStore;

		public string Email
		{
			get => _email;
			set => this.RaiseAndSetIfChanged(ref _email, value);
		}

		public string Password
		{
			get => _password;
			set => this.RaiseAndSetIfChanged(ref _password, value);
		}

		public string ConfirmPassword
		{
			get => _confirmPassword;
			set => this.RaiseAndSetIfChanged(ref _confirmPassword, value);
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
		public ICommand RegisterCommand { get; }
		public ICommand NavigateToLoginCommand { get; }

		public string UrlPathSegment => "register";
		public IScreen HostScreen { get; }

		public RegisterViewModel(IScreen hostScreen, ILogger<RegisterViewModel> logger, ApiClient apiClient, AppStore appStore)
		{
			HostScreen = hostScreen;
			_logger = logger;
			_apiClient = apiClient;
			_appStore = appStore;

			// Commands
			GoBackCommand = ReactiveCommand.Create(ExecuteGoBack);
			NavigateToLoginCommand = ReactiveCommand.Create(ExecuteNavigateToLogin);

			// RegisterCommand is disabled while IsLoading is true, which stops duplicate signup
			// requests.
			var canRegister = this.WhenAnyValue(x => x.IsLoading)
								  .Select(loading => !loading);
			RegisterCommand = ReactiveCommand.CreateFromTask(
				ExecuteRegisterAsync,
				canRegister
			);
		}


		private void ExecuteGoBack()
		{
			HostScreen.Router.Navigate.Execute(App.Services.GetRequiredService<LandingViewModel>()).Subscribe();
		}

		private void ExecuteNavigateToLogin()
		{
			HostScreen.Router.Navigate.Execute(App.Services.GetRequiredService<LoginViewModel>()).Subscribe();
		}

		/// <summary>
		/// NavigateAndReset leaves Home as the only route entry; the menu is shown only if
		/// MainViewModel resolves from the container. This is called only from the success branch,
		/// on the UI thread.
		/// </summary>
		private void ExecuteNavigateToHome()
		{
			HostScreen.Router.NavigateAndReset.Execute(App.Services.GetRequiredService<HomeViewModel>()).Subscribe();
			var mainVM = App.Services.GetService<MainViewModel>();
			if (mainVM != null)
			{
				mainVM.IsMenuVisible = true;
			}
		}

		private async Task ExecuteRegisterAsync()
		{
			// Checks run in order, and only the first failure is reported: an email of "x" with an
			// empty password shows ErrorInvalidEmail only. IsLoading is not yet set, so the
			// command stays enabled.
			if (string.IsNullOrWhiteSpace(Email))
			{
				ErrorMessage = IxtalioUI.EnterEmailAddress;
				HasError = true;
				return;
			}

			if (!StringEx.IsValidEmail(Email))
			{
				ErrorMessage = IxtalioUI.ErrorInvalidEmail;
				HasError = true;
				return;
			}

			if (string.IsNullOrWhiteSpace(Password))
			{
				ErrorMessage = IxtalioUI.ErrorPasswordEmpty;
				HasError = true;
				return;
			}

			if (Password.Length < 6)
			{
				ErrorMessage = IxtalioUI.ErrorPasswordTooShort;
				HasError = true;
				return;
			}

			// An ordinal comparison, so a null ConfirmPassword against a non-empty Password counts
			// as a mismatch.
			if (Password != ConfirmPassword)
			{
				ErrorMessage = IxtalioUI.ErrorPasswordSame;
				HasError = true;
				return;
			}

			IsLoading = true;
			// Cleared only once all checks pass, which hides any earlier validation message.
			HasError = false;

			try
			{
				var response = await _apiClient.GetApiService().Signup(new SignupRequest()
				{
					Email = Email,
					Password = Password
				});

				
				

				// A 2xx reply that still carries an Error object is treated as a server-reported
				// failure.
				if (response.IsSuccessStatusCode &&
					response?.Content?.Error != null)
				{
					await Dispatcher.UIThread.InvokeAsync(async () =>
					{
						await MessageBox.ShowAsync(
							ServerErrorTranslator.Translate(response.Content.Error.Message),
							IxtalioUI.ErrorTitle,
							icon: MessageBoxIcon.Error);
					});

					Log.Information("Registration Failed: {ErrorMessage}",
						response.Content.Error.Message);
				}
				else if (response.IsSuccessStatusCode &&
						 response?.Content?.Token?.Length > 10)
				{
					// State is cleared before the new token is stored, so the token survives the
					// clear.
					await _appStore.ClearAllState();
					await _appStore.UpdateToken(response.Content.Token);
					await Dispatcher.UIThread.InvokeAsync(() =>
					{
						// Clearing the stack here as well as resetting in ExecuteNavigateToHome
						// ensures Back cannot reach the registration pages.
						HostScreen.Router.NavigationStack.Clear();
						ExecuteNavigateToHome();
						HasError = false;
					});
				}
				else
				{
					// Covers non-2xx replies and 2xx replies with neither an error nor a long
					// enough token; Translate receives null when no message exists.
					await Dispatcher.UIThread.InvokeAsync(async () =>
					{
						await MessageBox.ShowAsync(
							ServerErrorTranslator.Translate(response?.Content?.Error?.Message),
							IxtalioUI.ErrorTitle,
							icon: MessageBoxIcon.Error);
					});

					Log.Information("Registration Failed");
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged with their details, but the user sees only the generic
				// network error.
				_logger.LogError(ex, "Error during registration");
				await Dispatcher.UIThread.InvokeAsync(async () =>
				{
					await MessageBox.ShowAsync(
						IxtalioUI.NetworkError,
						IxtalioUI.ErrorTitle,
						icon: MessageBoxIcon.Error);
				});
			}
			finally
			{
				// Runs on every path once validation has passed, which re-enables RegisterCommand.
				await Dispatcher.UIThread.InvokeAsync(() => IsLoading = false);
			}
		}
	}
	}
