using System.Net.Http.Json;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Text.Json;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using ObneRix.Api;
using ObneRix.Business.Models;
using ObneRix.Core.Resx;
using ObneRix.Desktop;
using ObneRix.Desktop.Converts;
using ObneRix.Desktop.ViewModels;
using ObneRix.Desktop.Views;
using ObneRix.Network.Api;
using ObneRix.Store;
using ReactiveUI;

namespace ObneRix.Tests;

/// <summary>
/// Home and the server list as the program builds them, with the API server stand-in and the VPN
/// service stand-in running: connect and disconnect, node selection, speed test, and the grouping of
/// the server list.
/// </summary>
public class HomeTests
{
    private static AppStore Store => App.Services.GetRequiredService<AppStore>();
    private static HomeViewModel Home => App.Services.GetRequiredService<HomeViewModel>();

    /// <summary>
    /// A fresh account signed in, its session fetched.
    /// </summary>
    private static async Task SignIn()
    {
        await AccountTests.SignedIn();
        Assert.Equal(FetchError.None, await Home.FetchSession());
    }

    /// <summary>
    /// Connects anew: a connection an earlier test left open is ended first.
    /// </summary>
    private static async Task Connect()
    {
        await SignIn();
        if (Home.IsConnected)
        {
            await Home.ToggleConnectionCommand.Execute().ToTask();
            await TestEnvironment.WaitUntil(() => !Home.IsConnected && !Home.IsBusy);
        }
        await Home.ToggleConnectionCommand.Execute().ToTask();
        await TestEnvironment.WaitUntil(() => Home.IsConnected);
    }

    private static async Task<string?> SelectedInService()
    {
        using var http = new HttpClient();
        var proxy = await http.GetFromJsonAsync<JsonElement>(
            $"http://127.0.0.1:{Store.ClashApiPort}/proxies/{Uri.EscapeDataString(Store.CurrentGroup)}");
        return proxy.GetProperty("now").GetString();
    }

    private static ServerListViewModel ServerList()
    {
        var list = App.Services.GetRequiredService<ServerListViewModel>();
        list.UpdateServerList();
        return list;
    }

    private static IEnumerable<ServerItemViewModel> Nodes(ServerListViewModel list) =>
        list.RegionGroups.SelectMany(r => r.Countries).SelectMany(c => c.Servers);

    [AvaloniaFact]
    public async Task Connect_then_disconnect_from_the_tray_follows_the_service()
    {
        var window = new MainWindow();
        var trayItem = (NativeMenuItem)TrayIcon.GetIcons(Application.Current!)![0].Menu!.Items[0];
        var messages = new List<string>();
        using var _ = MessageBus.Current.Listen<string>().Where(m => m is "VpnOn" or "VpnOff").Subscribe(messages.Add);

        await Connect();

        Assert.Equal(IxtalioUI.ConntionStatusConnected, Home.StatusText);
        await TestEnvironment.WaitUntil(() => (string?)trayItem.Header == IxtalioUI.VpnOff);

        ((INativeMenuItemExporterEventsImplBridge)trayItem).RaiseClicked();

        await TestEnvironment.WaitUntil(() => !Home.IsConnected && !Home.IsBusy);
        Assert.Equal(IxtalioUI.ConntionStatusDisconnected, Home.StatusText);
        Assert.Equal(IxtalioUI.VpnOn, trayItem.Header);
        Assert.Equal(["VpnOn", "VpnOff"], messages.SkipWhile(m => m != "VpnOn").Distinct());
        window.Close();
    }

    [AvaloniaFact]
    public async Task Selecting_a_node_while_connected_saves_it_and_selects_it_in_the_service()
    {
        await Connect();
        var list = ServerList();
        var node = Nodes(list).Last();

        await node.SelectCommand.Execute().ToTask();

        Assert.True(node.IsSelected);
        Assert.Single(Nodes(list).Concat(list.RegionGroups[0].Servers), s => s.IsSelected);
        Assert.Equal(node.Tag, Store.CurrentNode);
        Assert.Contains(JsonSerializer.Serialize(node.Tag), File.ReadAllText(TestEnvironment.StateFile("proxy_state.json")));
        Assert.Equal(node.Tag, await SelectedInService());
        await TestEnvironment.WaitUntil(() => Home.ServerName == node.Name);
    }

    [AvaloniaFact]
    public async Task A_speed_test_gives_each_node_its_delay()
    {
        await Connect();
        var list = ServerList();
        var node = Nodes(list).First();
        var converter = new DelayToBrushConverter();
        Assert.Equal(Brushes.Gray, converter.Convert(0, typeof(IBrush), null, null!));

        await list.SpeedTestCommand.Execute().ToTask();

        await TestEnvironment.WaitUntil(() => node.Delay > 0);
        Assert.Equal(node.Delay, Store.GroupItems[node.Tag].UrlTestDelay);
        Assert.Equal(Brushes.Green, converter.Convert(node.Delay, typeof(IBrush), null, null!));
        Assert.Equal(Brushes.Red, converter.Convert(2000, typeof(IBrush), null, null!));
    }

    [AvaloniaFact]
    public async Task Servers_are_grouped_by_region_and_country_with_automatic_selection_first()
    {
        Assert.Equal("JP", CountryCodeHelper.ExtractCountryCode("🇯🇵 Tokyo 01"));
        Assert.Equal("Tokyo 01", CountryCodeHelper.CleanNodeName("🇯🇵 Tokyo 01"));
        Assert.Equal("", CountryCodeHelper.ExtractCountryCode("Tokyo 01"));
        Assert.Equal("Other", CountryCodeHelper.GetRegion(""));
        Assert.True(CountryCodeHelper.IsAutoSelectNode("♻\uFE0FAuto Select"));

        await SignIn();
        await Store.UpdateCurrentNode("🇯🇵 Osaka 01");
        var list = ServerList();

        var auto = list.RegionGroups[0];
        Assert.True(auto.IsAutoRegion);
        Assert.True(CountryCodeHelper.IsAutoSelectNode(Assert.Single(auto.Servers).Tag));
        Assert.Equal(["NorthAmerica", "Asia", "Europe"], list.RegionGroups.Skip(1).Select(r => r.Region));
        var asia = list.RegionGroups[2].Countries;
        Assert.Equal(["Japan", "Singapore"], asia.Select(c => c.CountryName));
        Assert.True(asia[0].HasMultipleServers && asia[0].IsExpanded);
        Assert.Equal(["Tokyo 01", "Osaka 01"], asia[0].Servers.Select(s => s.Name));
        Assert.True(asia[0].Servers[1].IsSelected);
        Assert.True(asia[1].IsSingleServer && !asia[1].IsExpanded);
        Assert.Equal("Asia", new RegionToLocalizedConverter().Convert("Asia", typeof(string), null, null!));

        await list.ToggleViewCommand.Execute().ToTask();
        Assert.Equal([ServerListViewModel.AutoRegion, ServerListViewModel.AllRegion], list.RegionGroups.Select(r => r.Region));
        Assert.Equal(5, list.RegionGroups[1].Countries.Count);
        await list.ToggleViewCommand.Execute().ToTask();
    }

    [AvaloniaFact]
    public async Task A_node_listed_by_two_selectors_is_listed_once()
    {
        await SignIn();
        const string session = """
        {"error":{"code":0,"message":"ok"},"session":{"user":{"email":"a@b.example","support_region":["Auto"]},"region":"auto",
          "profile":{"outbounds":[
            {"type":"selector","tag":"Manual","outbounds":["🇯🇵 Tokyo 01","🇺🇸 New York 01"]},
            {"type":"selector","tag":"Japan","outbounds":["🇯🇵 Tokyo 01"]},
            {"type":"vmess","tag":"🇯🇵 Tokyo 01","server":"127.0.0.1","server_port":1},
            {"type":"vmess","tag":"🇺🇸 New York 01","server":"127.0.0.1","server_port":2}]}}}
        """;
        using var server = new LocalHttpServer(_ => (200, session));
        var api = new ApiClient(NullLogger<ApiClient>.Instance, NullLoggerFactory.Instance, new RestServiceFactory());
        api.SetApiServer(server.Url);
        var store = new AppStore(api, NullLoggerFactory.Instance);
        // The program's clash API port, so this store points the shared clash API client nowhere else.
        await store.UpdateClashApiPort(Store.ClashApiPort);

        Assert.Equal(FetchError.None, await store.FetchSession());

        Assert.Equal(["🇯🇵 Tokyo 01", "🇺🇸 New York 01"], store.GroupItems.Keys);
    }
}
