using Avalonia.Headless.XUnit;
using Microsoft.Extensions.DependencyInjection;
using ObneRix.Desktop;
using ObneRix.Desktop.ViewModels;
using ObneRix.Store;
using ReactiveUI;

namespace ObneRix.Tests;

/// <summary>
/// The main view model as the program starts it: the first screen, the side menu and the
/// breadcrumbs.
/// </summary>
public class StartTests
{
    [AvaloniaFact]
    public async Task Landing_shows_logged_out_home_logged_in_and_each_menu_entry_opens_its_screen()
    {
        var store = App.Services.GetRequiredService<AppStore>();
        await store.ClearUserState();
        var loggedOut = ActivatorUtilities.CreateInstance<MainViewModel>(App.Services);
        loggedOut.Activator.Activate();

        Assert.IsType<LandingViewModel>(loggedOut.Router.GetCurrentViewModel());
        Assert.False(loggedOut.IsMenuVisible);

        await AccountTests.SignedIn();
        var main = ActivatorUtilities.CreateInstance<MainViewModel>(App.Services);
        main.Activator.Activate();

        Assert.IsType<HomeViewModel>(main.Router.GetCurrentViewModel());
        Assert.True(main.IsMenuVisible && main.IsHeaderVisible && main.IsNavigationVisible);
        string[] screens = ["home", "server_list", "account_settings", "rule_list", "logs", "about"];
        for (var index = screens.Length - 1; index >= 0; index--)
        {
            main.SelectedMenuIndex = index;
            Assert.Equal(screens[index], main.Router.GetCurrentViewModel()!.UrlPathSegment);
            Assert.Single(main.Router.NavigationStack);
        }

        // Breadcrumbs follow the router; an earlier step is clickable and goes back to its screen.
        main.SelectedMenuIndex = 5;
        main.Router.Navigate.Execute(App.Services.GetRequiredService<AppDescriptionViewModel>()).Subscribe();
        Assert.Equal(["about", "app_description"], main.Breadcrumbs.Select(b => b.Route));
        Assert.Equal([true, false], main.Breadcrumbs.Select(b => b.IsClickable));
        main.NavigateBreadcrumbCommand.Execute("about").Subscribe();
        Assert.Equal("about", Assert.Single(main.Breadcrumbs).Route);

        // A session the server refuses (403) returns to Landing with the menu hidden, even when
        // Home then asks for the menu to be updated.
        await store.UpdateToken("not-a-session");
        await store.FetchSession();
        MessageBus.Current.SendMessage("UpdateMenu");
        await TestEnvironment.WaitUntil(() => main.Router.GetCurrentViewModel() is LandingViewModel);
        Assert.False(main.IsMenuVisible);
    }
}
