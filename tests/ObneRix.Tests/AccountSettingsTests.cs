using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Microsoft.Extensions.DependencyInjection;
using ObneRix.Api;
using ObneRix.Core.Resx;
using ObneRix.Desktop;
using ObneRix.Desktop.ViewModels;
using ObneRix.Desktop.ViewModels.Accounts;
using ObneRix.Store;
using ReactiveUI;
using Ursa.Controls;

namespace ObneRix.Tests;

/// <summary>
/// Account settings and its dialogs through the view models as the program builds them, against
/// the API server stand-in: change password, bind e-mail, two-step delete, log out.
/// </summary>
public class AccountSettingsTests
{
    private static IUserApiService Api => App.Services.GetRequiredService<ApiClient>().GetApiService();

    private static T Get<T>() where T : notnull => App.Services.GetRequiredService<T>();

    private static async Task<string?> Token(string email, string password) =>
        (await Api.Login(new LoginRequest { Email = email, Password = password })).Content?.Token;

    /// <summary>
    /// Runs the work until it opens a message box, presses OK and returns the box's message.
    /// </summary>
    private static async Task<string> Answered(Func<Task> work)
    {
        var opened = TestEnvironment.OpenedWindows.Count;
        var running = work();
        await TestEnvironment.WaitUntil(() => TestEnvironment.OpenedWindows.Skip(opened).OfType<MessageBoxWindow>().Any());
        var box = TestEnvironment.OpenedWindows.Skip(opened).OfType<MessageBoxWindow>().First();
        var message = box.FindControl<TextBlock>("MessageText")!.Text!;
        box.FindControl<Button>("OKButton")!.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        await running;
        return message;
    }

    [AvaloniaFact]
    public async Task Change_password_closes_the_dialog_and_the_new_password_signs_in()
    {
        var email = await AccountTests.SignedIn();
        var dialog = Get<ChangePasswordDialogViewModel>();
        bool? closed = null;
        dialog.RequestClose += result => closed = result;
        dialog.CurrentPassword = "secret1";
        dialog.NewPassword = dialog.ConfirmPassword = "secret2";

        Assert.Equal(IxtalioUI.PasswordChangedSuccess, await Answered(() => dialog.ChangePasswordCommand.Execute().ToTask()));

        Assert.True(closed);
        Assert.Null(await Token(email, "secret1"));
        Assert.NotNull(await Token(email, "secret2"));
    }

    [AvaloniaFact]
    public async Task Bind_email_links_the_address_and_it_signs_in()
    {
        await AccountTests.SignedIn();
        var bound = AccountTests.NewEmail();
        var dialog = Get<BindEmailDialogViewModel>();
        bool? closed = null;
        dialog.RequestClose += result => closed = result;
        dialog.Email = bound;
        dialog.Password = dialog.ConfirmPassword = "linked1";

        Assert.Equal(IxtalioUI.BindEmailSuccess, await Answered(() => dialog.BindEmailCommand.Execute().ToTask()));

        Assert.True(closed);
        Assert.NotNull(await Token(bound, "linked1"));
    }

    [AvaloniaFact]
    public async Task Delete_account_in_two_steps_with_the_printed_code_then_sign_in_fails()
    {
        var email = await AccountTests.SignedIn();
        var dialog = Get<DeleteAccountDialogViewModel>();
        bool? closed = null;
        dialog.RequestClose += result => closed = result;
        dialog.Password = "secret1";

        await dialog.NextStepCommand.Execute();

        Assert.True(dialog.IsStep2);
        var line = await TestEnvironment.ApiServer.WaitForLine($"delete code for {email}: ");
        dialog.VerificationCode = line.Split(": ")[^1];
        Assert.Equal(IxtalioUI.AccountDeletedSuccess, await Answered(() => dialog.DeleteAccountCommand.Execute().ToTask()));

        Assert.True(closed);
        Assert.Null(await Token(email, "secret1"));
    }

    [AvaloniaFact]
    public async Task Log_out_shows_the_account_then_clears_the_state_and_returns_to_landing()
    {
        var email = await AccountTests.SignUpThroughApi();
        var login = Get<LoginViewModel>();
        login.Email = email;
        login.Password = "secret1";
        await login.LoginCommand.Execute();
        var appStore = Get<AppStore>();
        await appStore.FetchSession();
        var main = Get<MainViewModel>();
        main.SelectedMenuIndex = 2;
        var account = Assert.IsType<AccountSettingsViewModel>(main.Router.GetCurrentViewModel());
        Assert.Equal(email, account.DisplayName);
        Assert.False(account.IsGuest);

        await account.LogoutCommand.Execute();

        Assert.False(appStore.UserState.IsLoggedIn);
        Assert.Equal(string.Empty, appStore.UserState.Token);
        await TestEnvironment.WaitUntil(() => main.Router.GetCurrentViewModel() is LandingViewModel);
        Assert.False(main.IsMenuVisible);
    }

    [AvaloniaFact]
    public async Task Each_dialog_shows_its_validation_message_and_the_translated_server_refusal()
    {
        // Signed up first: a sign-up answer's token becomes the stored one.
        var taken = await AccountTests.SignUpThroughApi();
        var email = await AccountTests.SignedIn();

        var change = Get<ChangePasswordDialogViewModel>();
        foreach (var (current, newPassword, confirm, message) in new[]
                 {
                     ("secret1", "12345", "12345", IxtalioUI.ErrorPasswordTooShort),
                     ("secret1", "secret2", "secret3", IxtalioUI.ErrorPasswordSame),
                     ("wrong-password", "secret2", "secret2", IxtalioUI.ServerErrorCurrentPasswordIncorrect),
                 })
        {
            change.CurrentPassword = current;
            change.NewPassword = newPassword;
            change.ConfirmPassword = confirm;
            Assert.Equal(message, await Answered(() => change.ChangePasswordCommand.Execute().ToTask()));
        }

        var bind = Get<BindEmailDialogViewModel>();
        foreach (var (address, password, confirm, message) in new[]
                 {
                     ("not-an-email", "linked1", "linked1", IxtalioUI.ErrorInvalidEmail),
                     ("c@obnerix.example", "12345", "12345", IxtalioUI.ErrorPasswordTooShort),
                     ("c@obnerix.example", "linked1", "linked2", IxtalioUI.ErrorPasswordSame),
                     (taken, "linked1", "linked1", IxtalioUI.ServerErrorEmailAlreadyExists),
                 })
        {
            bind.Email = address;
            bind.Password = password;
            bind.ConfirmPassword = confirm;
            Assert.Equal(message, await Answered(() => bind.BindEmailCommand.Execute().ToTask()));
        }

        var forgot = Get<ForgotPasswordDialogViewModel>();
        bool? forgotClosed = null;
        forgot.RequestClose += result => forgotClosed = result;
        foreach (var (address, message) in new[]
                 {
                     ("", IxtalioUI.EnterEmailAddress),
                     ("x@", IxtalioUI.ErrorInvalidEmail),
                     (AccountTests.NewEmail(), IxtalioUI.ServerErrorEmailNotExists),
                     (email, IxtalioUI.PasswordResetEmailInstructions),
                 })
        {
            forgot.Email = address;
            Assert.Equal(message, await Answered(() => forgot.SendResetCommand.Execute().ToTask()));
        }
        Assert.True(forgotClosed);

        // The stand-in answers a wrong password with HTTP 200 and error 401: step 1 stays put.
        var delete = Get<DeleteAccountDialogViewModel>();
        delete.Password = "wrong-password";
        Assert.Equal(IxtalioUI.ServerErrorCurrentPasswordIncorrect, await Answered(() => delete.NextStepCommand.Execute().ToTask()));
        Assert.True(delete.IsStep1);
        delete.Password = "secret1";
        await delete.NextStepCommand.Execute();
        delete.VerificationCode = "not-the-code";
        Assert.Equal(IxtalioUI.ServerErrorAuthCodeError, await Answered(() => delete.DeleteAccountCommand.Execute().ToTask()));
        Assert.True(delete.IsStep2);
    }
}
