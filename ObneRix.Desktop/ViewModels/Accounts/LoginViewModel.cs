/*
 * Handles sign-in: Email and Password are checked locally, then sent to the login API through
 * ApiClient. On a successful reply with a non-empty token, AppStore state is cleared and the new
 * token is saved. The router is then reset to HomeViewModel and the main menu is shown. Any
 * failure is shown through ErrorMessage and HasError. IsLoading drives whether LoginCommand can
 * run and is reset whatever the outcome.
 */
using ObneRix.Api;
using ObneRix.Core.Common;
using ObneRix.Core.Resx;
using ObneRix.Store;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Linq;

namespace ObneRix.Desktop.ViewModels.Accounts
{
	public class LoginViewModel: ViewModelBase, IRoutableViewModel
	{
		private readonly ILogger<LandingViewModel> _logger;
		private readonly ApiClient _apiClient;
		private readonly AppStore _appStore;


		public string UrlPathSegment => "login";
		public IScreen HostScreen { get; }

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


		
		private bool _isLoading;
		public bool IsLoading
		{
			get => _isLoading;
			set => this.RaiseAndSetIfChanged(ref _isLoading, value);
		}

		private string _errorMessage = string.Empty;
		public string ErrorMessage
		{
			get => _errorMessage;
			set => this.RaiseAndSetIfChanged(ref _errorMessage, value);
		}


		private bool _hasError;
		public bool HasError
		{
			get => _hasError;
			set => this.RaiseAndSetIfChanged(ref _hasError, value);
		}



		public ReactiveCommand<Unit, Unit> LoginCommand { get; }
		public ReactiveCommand<Unit, Unit> ForgotPasswordCommand { get; }
		public ReactiveCommand<Unit, Unit> GoBackCommand { get; }

		public LoginViewModel(IScreen hostScreen, ILogger<LandingViewModel> logger, ApiClient apiClient,  AppStore appStore)
		{
			HostScreen = hostScreen;
			_logger = logger;
			_apiClient = apiClient;
			_appStore = appStore;


			// LoginCommand is disabled while IsLoading is true, so a second login cannot start
			// while a request is pending.
			var canLogin = this.WhenAnyValue(x => x.IsLoading)
				.Select(loading => !loading);

			
			LoginCommand = ReactiveCommand.CreateFromTask(async () =>
			{
				// Clearing first means a message from an earlier attempt disappears as soon as a
				// new attempt starts.
				HasError = false;
				ErrorMessage = string.Empty;

				// Only blank input and the absence of '@' are rejected, so "a@" passes this check.
				if (string.IsNullOrWhiteSpace(Email) || !Email.Contains("@"))
				{
					ErrorMessage = "The Email field is not a valid e-mail address.";
					HasError = true;
					return;
				}

				// "12345" is rejected and "123456" passes; a password of only spaces is rejected
				// whatever its length.
				if (string.IsNullOrWhiteSpace(Password) || Password.Length < 6)
				{
					ErrorMessage = "The field Password must be a string or array type with a minimum length of '6'.";
					HasError = true;
					return;
				}

				
				// Set only after validation passes, so a validation failure never disables the
				// command.
				IsLoading = true;

				try
				{
					var response =  await _apiClient.GetApiService().Login(new LoginRequest()
					{
						Email = Email,
						Password = Password
					});

					

					// A 2xx reply with an empty token falls through to the error branch below.
					if (response.IsSuccessStatusCode && !string.IsNullOrEmpty(response.Content.Token))
					{
						// Clearing before storing keeps the new token from being wiped along with
						// the old state.
						await _appStore.ClearAllState();
						await _appStore.UpdateToken(response.Content.Token);

						await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
						{
							// Clearing the stack and then calling NavigateAndReset leaves Home as
							// the only entry, so Back cannot return to the login page.
							HostScreen.Router.NavigationStack.Clear();
							var home = App.Services.GetRequiredService<HomeViewModel>();
							HostScreen.Router.NavigateAndReset.Execute(home).Subscribe();
							var mainVM = App.Services.GetService<MainViewModel>();
							if (mainVM != null)
								mainVM.IsMenuVisible = true;
						});

						// The finally block still runs after this return and resets IsLoading.
						return ;
					}

					// ⛔ ERROR RESPONSE
					await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
					{
						// When the reply has no Content or Error, Translate receives null.
						ErrorMessage = ServerErrorTranslator.Translate(response.Content?.Error?.Message);
						HasError = true;
					});
				}
				catch (Exception ex)
				{
					// Exceptions such as network failures are logged and replaced by a generic
					// network message.
					_logger.LogError(ex, "Login failed");
					await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
					{
						ErrorMessage = IxtalioUI.NetworkError;
						HasError = true;
					});
				}
				finally
				{
					await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() => IsLoading = false);
				}
			}, canLogin);
			
			
			ForgotPasswordCommand = ReactiveCommand.Create(() =>
			{
				// Navigate pushes onto the stack, so going back returns to this page.
				HostScreen.Router.Navigate.Execute(App.Services.GetRequiredService<ForgotPasswordViewModel>()).Subscribe();
			});

			GoBackCommand = ReactiveCommand.Create(() =>
			{
				var vm = App.Services.GetRequiredService<LandingViewModel>();
				HostScreen.Router.Navigate.Execute(vm).Subscribe();
			});
		}
	}
}
