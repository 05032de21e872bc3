using System.Reactive.Linq;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Microsoft.Extensions.DependencyInjection;
using ObneRix.Api;
using ObneRix.Core.Models.Rules;
using ObneRix.Core.Resx;
using ObneRix.Desktop;
using ObneRix.Desktop.Services;
using ObneRix.Desktop.ViewModels;
using ObneRix.Desktop.ViewModels.Rules;
using ObneRix.Services;
using ObneRix.Store;
using ReactiveUI;
using Ursa.Controls;

namespace ObneRix.Tests;

/// <summary>
/// The routing rules: the catalog, the edit screen, the rule list and the local store, synced with
/// the API server stand-in through the services as the program builds them.
/// </summary>
public class RulesTests
{
    private static T Get<T>() where T : notnull => App.Services.GetRequiredService<T>();

    private static IUserApiService Api => Get<ApiClient>().GetApiService();

    /// <summary>
    /// A new account, logged in, with an empty local store; the tests run the syncs themselves.
    /// </summary>
    private static async Task LogIn(params (int id, string outbound)[] serverRules)
    {
        var sync = Get<MyRulesSyncService>();
        sync.StopBackgroundSync();
        await TestEnvironment.WaitUntil(() => !sync.IsSyncing);
        await AccountTests.SignedIn();
        await Get<MyRulesDbService>().ClearAllRulesAsync();
        if (serverRules.Length > 0)
        {
            var request = new RuleSetUpdateRequest
            {
                RuleSet = serverRules.Select((r, i) => new RuleUpdateItem { RuleId = r.id, Outbound = r.outbound, DisplayOrder = i + 1 }).ToList()
            };
            Assert.True((await Api.updateRules(request)).Content!.Ok);
        }
    }

    /// <summary>
    /// The account's rules on the server, once they satisfy the condition (ten seconds at most).
    /// </summary>
    private static async Task<List<MyRuleItem>> ServerRulesWhen(Func<List<MyRuleItem>, bool> condition)
    {
        List<MyRuleItem> rules = [];
        for (var i = 0; i < 100; i++)
        {
            rules = (await Api.getMyRules()).Content!.RuleSet!;
            if (condition(rules))
                break;
            await Task.Delay(100);
        }
        Assert.True(condition(rules), "server rules: " + string.Join(", ", rules.Select(r => $"{r.Id}={r.Outbound}")));
        return rules;
    }

    [AvaloniaFact]
    public async Task A_catalog_rule_saved_with_a_proxy_node_reaches_the_server_and_the_list()
    {
        await LogIn();
        await Get<AppStore>().FetchSession();
        var main = Get<MainViewModel>();
        main.Router.NavigateAndReset.Execute(Get<RuleListViewModel>()).Subscribe();
        var selection = Get<RuleSelectionViewModel>();
        main.Router.Navigate.Execute(selection).Subscribe();
        await selection.LoadAsync();

        selection.Rules.Single(r => r.Name == "geosite-netflix").SelectCommand.Execute().Subscribe();
        await TestEnvironment.WaitUntil(() => main.Router.GetCurrentViewModel() is RuleEditViewModel);
        var edit = (RuleEditViewModel)main.Router.GetCurrentViewModel()!;
        Assert.Equal(RuleOutboundType.Direct, edit.OutboundType);
        var node = edit.AllRegions.Where(r => !r.IsAutoRegion).SelectMany(r => r.Countries).SelectMany(c => c.Servers).First();
        edit.SelectOutboundType(RuleOutboundType.Proxy);
        edit.SelectProxyServer(node.Tag);
        await edit.SaveCommand.Execute();
        // A save that met the list's first pull still running is sent by the next sync.
        var sync = Get<MyRulesSyncService>();
        await TestEnvironment.WaitUntil(() => !sync.IsSyncing);
        await sync.TriggerSyncAsync();

        var onServer = await ServerRulesWhen(rules => rules.Count == 1);
        Assert.Equal((1003, node.Tag), (onServer[0].Id, onServer[0].Outbound));
        Assert.Empty(await Get<MyRulesDbService>().GetPendingSyncRulesAsync());
        var list = Assert.IsType<RuleListViewModel>(main.Router.GetCurrentViewModel());
        await TestEnvironment.WaitUntil(() => list.Rules.Any(r => r.Id == 1003 && r.IsOutboundProxy && r.OutboundCleanName == node.CleanName));
    }

    [AvaloniaFact]
    public async Task Moving_and_deleting_rules_in_the_list_sync_to_the_server()
    {
        await LogIn((1001, "direct"), (1002, "reject"), (2001, "direct"));
        var list = Get<RuleListViewModel>();
        await list.RefreshCommand.Execute();
        await TestEnvironment.WaitUntil(() => list.Rules.Select(r => r.Id).SequenceEqual([1001, 1002, 2001]));

        // A move while the search hides a rule: the hidden rule keeps its place and its own order.
        list.SearchText = IxtalioUI.RuleEditDirect;
        await TestEnvironment.WaitUntil(() => list.Rules.Select(r => r.Id).SequenceEqual([1001, 2001]));
        list.MoveRule(1, 0);
        await ServerRulesWhen(rules => rules.Select(r => (r.Id, r.DisplayOrder)).SequenceEqual([(2001, 1), (1001, 2), (1002, 3)]));
        list.SearchText = "";
        await TestEnvironment.WaitUntil(() => list.Rules.Select(r => r.Id).SequenceEqual([2001, 1001, 1002]));

        list.MoveRule(2, 0);
        await ServerRulesWhen(rules => rules.Select(r => r.Id).SequenceEqual([1002, 2001, 1001]));

        var sync = Get<MyRulesSyncService>();
        var db = Get<MyRulesDbService>();
        await TestEnvironment.WaitUntil(() => !sync.IsSyncing);
        Assert.True(await list.DeleteRuleAsync(1001));
        await ServerRulesWhen(rules => rules.Select(r => r.Id).SequenceEqual([1002, 2001]));
        await TestEnvironment.WaitUntil(() => !sync.IsSyncing);
        Assert.Empty(await db.GetPendingSyncRulesAsync());

        // A rule deleted or changed while the sync sends an earlier change waits for the next sync.
        Assert.True(await list.DeleteRuleAsync(2001));
        Assert.True(await db.DeleteRuleAsync(1002));
        await TestEnvironment.WaitUntil(() => !sync.IsSyncing);
        Assert.Equal([1002], (await db.GetPendingSyncRulesAsync()).Select(r => r.ServerId));
        await sync.TriggerSyncAsync();
        Assert.Empty(await db.GetPendingSyncRulesAsync());
        await db.AddRuleAsync(1005, "geosite-telegram", null, "direct", 1);
        var adding = sync.TriggerSyncAsync();
        Assert.True(await db.UpdateRuleAsync(1005, "reject"));
        await adding;
        await sync.TriggerSyncAsync();
        Assert.Equal((1005, "reject"), (await ServerRulesWhen(rules => rules.Count == 1)).Select(r => (r.Id, r.Outbound)).Single());
    }

    [AvaloniaFact]
    public async Task The_list_changes_on_the_UI_thread_after_a_search_a_sync_and_a_language_change()
    {
        await LogIn((1001, "direct"), (1002, "reject"));
        var list = Get<RuleListViewModel>();
        await list.RefreshCommand.Execute();
        await TestEnvironment.WaitUntil(() => list.Rules.Count == 2);
        int changes = 0, offThread = 0;
        list.Rules.CollectionChanged += (_, _) =>
        {
            Interlocked.Increment(ref changes);
            if (!Dispatcher.UIThread.CheckAccess())
                Interlocked.Increment(ref offThread);
        };

        list.SearchText = "youtube";
        await TestEnvironment.WaitUntil(() => list.Rules.Count == 1);
        // A reload shows every rule again.
        Get<MyRulesSyncService>().NotifyRulesChanged();
        await TestEnvironment.WaitUntil(() => list.Rules.Count == 2);
        var before = changes;
        LanguageService.Instance.ChangeLanguage(LanguageService.Instance.CurrentLanguageCode);
        await TestEnvironment.WaitUntil(() => changes >= before + 3);

        Assert.Equal(0, offThread);
    }

    [AvaloniaFact]
    public async Task Pulling_from_the_server_replaces_synced_rules_and_keeps_pending_changes()
    {
        await LogIn((1001, "direct"), (1002, "reject"));
        var db = Get<MyRulesDbService>();
        await db.SyncFromServerAsync([(1009, "geosite-twitter", null, null, null, "direct", 1), (1002, "geosite-youtube", null, null, null, "reject", 2)]);
        await db.DeleteRuleAsync(1002);
        await db.AddRuleAsync(1005, "geosite-telegram", null, "direct", 3);

        Assert.True(await Get<MyRulesSyncService>().SyncFromServerAsync());

        var local = await db.GetMyRulesAsync();
        Assert.Equal([(1001, SyncStatus.Synced), (1005, SyncStatus.PendingAdd)], local.Select(r => (r.ServerId, r.SyncStatus)));
        Assert.Equal([1002, 1005], (await db.GetPendingSyncRulesAsync()).Select(r => r.ServerId));
    }

    [AvaloniaFact]
    public async Task The_catalog_pages_searches_and_leaves_out_chosen_rules()
    {
        var catalog = Get<RulesDbService>();

        var (first, total) = await catalog.GetRuleSetsAsync("geosite", 1, 5);
        var (last, _) = await catalog.GetRuleSetsAsync("geosite", 3, 5);
        Assert.Equal((5, 12), (first.Count, total));
        Assert.Equal([1011, 1012], last.Select(r => r.ServerId));

        var (found, foundTotal) = await catalog.GetRuleSetsAsync("geosite", keyword: "stream", excludeServerIds: [1002]);
        Assert.Equal([1003, 1011], found.Select(r => r.ServerId));
        Assert.Equal(2, foundTotal);
    }

    [AvaloniaFact]
    public async Task A_refused_sync_keeps_the_rules_pending_and_reports_the_server_error()
    {
        await LogIn();
        var db = Get<MyRulesDbService>();
        var sync = Get<MyRulesSyncService>();
        await db.AddRuleAsync(9999, "unknown", null, "direct", 1);
        string? error = null;
        EventHandler<string> onError = (_, message) => error = message;
        sync.SyncError += onError;
        var opened = TestEnvironment.OpenedWindows.Count;

        Assert.False(await sync.SyncToServerAsync());

        sync.SyncError -= onError;
        Assert.Equal("rule not found", error);
        Assert.Equal(SyncStatus.PendingAdd, Assert.Single(await db.GetPendingSyncRulesAsync()).SyncStatus);
        // The rule list, when built, shows the error in a message box.
        foreach (var box in TestEnvironment.OpenedWindows.Skip(opened).OfType<MessageBoxWindow>().ToList())
            box.Close();
        await db.ClearAllRulesAsync();
    }
}
