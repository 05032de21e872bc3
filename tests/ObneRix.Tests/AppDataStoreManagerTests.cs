using Avalonia.Headless.XUnit;
using ObneRix.Core.Models;
using ObneRix.Store;

namespace ObneRix.Tests;

/// <summary>
/// On the UI thread like the screens' tests: the state store is shared with saves the screens
/// started, which finish on the UI thread.
/// </summary>
public class AppDataStoreManagerTests
{
    [AvaloniaFact]
    public async Task User_and_proxy_state_round_trip_and_a_corrupt_file_reads_as_default()
    {
        var store = AppDataStoreManager.Instance;
        await store.SaveUserStateAsync(new UserState { IsLoggedIn = true, Token = "abc", Email = "a@b.example", SupportRegion = ["US"] });
        await store.SaveCurrentNodeAsync("🇯🇵 Tokyo 01");
        await store.SaveClashApiPortAsync(9191);

        var user = await store.GetUserStateAsync();
        Assert.True(user.IsLoggedIn);
        Assert.Equal("abc", user.Token);
        Assert.Equal(["US"], user.SupportRegion);
        var proxy = await store.GetProxyStateAsync();
        Assert.Equal("🇯🇵 Tokyo 01", proxy.CurrentNode);
        Assert.Equal(9191, proxy.ClashApiPort);

        // Two field saves at once each keep their field.
        await store.SaveUserStateAsync(new UserState());
        await Task.WhenAll(store.SaveLoginStateAsync(true), store.SaveTokenAsync("def"));
        user = await store.GetUserStateAsync();
        Assert.Equal((true, "def"), (user.IsLoggedIn, user.Token));

        await File.WriteAllTextAsync(TestEnvironment.StateFile("user_state.json"), "{ not json");
        var fallback = await store.GetUserStateAsync();
        Assert.False(fallback.IsLoggedIn);
        Assert.Equal(string.Empty, fallback.Token);

        await store.ClearUserDataAsync();
        Assert.False(File.Exists(TestEnvironment.StateFile("user_state.json")));
    }
}
