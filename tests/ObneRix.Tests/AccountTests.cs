using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Microsoft.Extensions.DependencyInjection;
using ObneRix.Api;
using ObneRix.Core.Resx;
using ObneRix.Desktop;
using ObneRix.Desktop.ViewModels;
using ObneRix.Desktop.ViewModels.Accounts;
using ObneRix.Desktop.Views.Accounts;
using ObneRix.Store;
using ReactiveUI;
using Ursa.Controls;

namespace ObneRix.Tests;

/// <summary>
/// Sign up, sign in and password reset through the view models as the program builds them, against
/// the API server stand-in.
/// </summary>
public class AccountTests
{
    internal static string NewEmail() => $"u{Guid.NewGuid():N}"[..13] + "@obnerix.example";

    /// <summary>
    /// A new account made through the API; returns its e-mail and session token.
    /// </summary>
    private static async Task<(string Email, string Token)> SignUp()
    {
        var email = NewEmail();
        var response = await App.Services.GetRequiredService<ApiClient>().GetApiService()
            .Signup(new SignupRequest { Email = email, Password = "secret1" });
        Assert.False(string.IsNullOrEmpty(response.Content?.Token));
        return (email, response.Content!.Token!);
    }

    internal static async Task<string> SignUpThroughApi() => (await SignUp()).Email;

    private static Task Register(RegisterViewModel register) =>
        ((ReactiveCommand<Unit, Unit>)register.RegisterCommand).Execute().ToTask();

    /// <summary>
    /// A new account, signed in as the program stores a sign-in.
    /// </summary>
    internal static async Task<string> SignedIn()
    {
        var (email, token) = await SignUp();
        await App.Services.GetRequiredService<AppStore>().UpdateToken(token);
        return email;
    }

    [AvaloniaFact]
    public async Task Sign_up_creates_the_account_and_opens_home_logged_in()
    {
        var register = App.Services.GetRequiredService<RegisterViewModel>();
        register.Email = NewEmail();
        register.Password = "secret1";
        register.ConfirmPassword = "secret1";

        await Register(register);

        Assert.True(App.Services.GetRequiredService<AppStore>().UserState.IsLoggedIn);
        var main = App.Services.GetRequiredService<MainViewModel>();
        Assert.IsType<HomeViewModel>(main.Router.GetCurrentViewModel());
        Assert.True(main.IsMenuVisible);
    }

    [AvaloniaFact]
    public async Task Sign_in_with_the_right_password_opens_home_and_a_wrong_one_shows_the_server_error()
    {
        var email = await SignUpThroughApi();
        var login = App.Services.GetRequiredService<LoginViewModel>();
        login.Email = email;
        login.Password = "wrong-password";

        await login.LoginCommand.Execute();

        Assert.True(login.HasError);
        Assert.Equal(IxtalioUI.ServerErrorIncorrectEmailOrPassword, login.ErrorMessage);

        login.Password = "secret1";
        await login.LoginCommand.Execute();

        Assert.False(login.HasError);
        Assert.True(App.Services.GetRequiredService<AppStore>().UserState.IsLoggedIn);
        Assert.IsType<HomeViewModel>(App.Services.GetRequiredService<MainViewModel>().Router.GetCurrentViewModel());
    }

    [AvaloniaFact]
    public async Task Forgot_password_goes_back_and_sends_a_known_email_and_returns_to_landing()
    {
        var email = await SignUpThroughApi();
        var main = App.Services.GetRequiredService<MainViewModel>();
        var forgot = App.Services.GetRequiredService<ForgotPasswordViewModel>();
        main.Router.NavigateAndReset.Execute(forgot).Subscribe();

        // The screen's Back button, as its view binds it.
        var back = new ForgotPasswordView().GetLogicalDescendants().OfType<Button>().First();
        Assert.NotNull(back.Command);
        back.Command.Execute(null);
        Assert.IsType<LandingViewModel>(main.Router.GetCurrentViewModel());

        main.Router.NavigateAndReset.Execute(forgot).Subscribe();
        forgot.Email = email;

        forgot.ContinueCommand.Execute(null);

        await TestEnvironment.WaitUntil(() => main.Router.GetCurrentViewModel() is LandingViewModel);
        Assert.False(forgot.HasError);
        await TestEnvironment.ApiServer.WaitForLine($"reset mail for {email}");
    }

    [AvaloniaFact]
    public async Task Each_invalid_form_shows_its_message_and_server_refusals_are_translated()
    {
        var login = App.Services.GetRequiredService<LoginViewModel>();
        foreach (var (email, password) in new[] { ("", "secret1"), ("no-at-sign", "secret1"), ("a@obnerix.example", "12345") })
        {
            login.Email = email;
            login.Password = password;
            await login.LoginCommand.Execute();
            Assert.True(login.HasError);
        }

        var register = App.Services.GetRequiredService<RegisterViewModel>();
        var cases = new[]
        {
            ("", "secret1", "secret1", IxtalioUI.EnterEmailAddress),
            ("not-an-email", "secret1", "secret1", IxtalioUI.ErrorInvalidEmail),
            ("b@obnerix.example", " ", " ", IxtalioUI.ErrorPasswordEmpty),
            ("b@obnerix.example", "12345", "12345", IxtalioUI.ErrorPasswordTooShort),
            ("b@obnerix.example", "secret1", "secret2", IxtalioUI.ErrorPasswordSame),
        };
        foreach (var (email, password, confirm, message) in cases)
        {
            register.Email = email;
            register.Password = password;
            register.ConfirmPassword = confirm;
            await Register(register);
            Assert.Equal(message, register.ErrorMessage);
        }

        var forgot = App.Services.GetRequiredService<ForgotPasswordViewModel>();
        foreach (var (email, message) in new[] { ("", IxtalioUI.EnterEmailAddress), ("x@", IxtalioUI.ErrorInvalidEmail) })
        {
            forgot.Email = email;
            forgot.ContinueCommand.Execute(null);
            Assert.Equal(message, forgot.ErrorMessage);
        }
        forgot.Email = NewEmail();
        forgot.ContinueCommand.Execute(null);
        await TestEnvironment.WaitUntil(() => forgot.ErrorMessage == IxtalioUI.ServerErrorEmailNotExists);

        // An e-mail already registered: the server's refusal is shown in a message box.
        register.Email = await SignUpThroughApi();
        register.Password = register.ConfirmPassword = "secret1";
        var opened = TestEnvironment.OpenedWindows.Count;
        var registering = Register(register);
        await TestEnvironment.WaitUntil(() => TestEnvironment.OpenedWindows.Count > opened);
        var box = Assert.IsType<MessageBoxWindow>(TestEnvironment.OpenedWindows[^1]);
        Assert.Equal(IxtalioUI.ServerErrorEmailAlreadyRegistered, box.FindControl<TextBlock>("MessageText")!.Text);
        box.FindControl<Button>("OKButton")!.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        await registering;
    }
}
