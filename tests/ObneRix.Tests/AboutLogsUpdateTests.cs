using System.Reactive.Linq;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.LogicalTree;
using Avalonia.Headless.XUnit;
using Microsoft.Extensions.DependencyInjection;
using NetSparkleUpdater;
using NetSparkleUpdater.Enums;
using ObneRix.Api;
using ObneRix.Desktop;
using ObneRix.Desktop.ViewLocator;
using ObneRix.Desktop.ViewModels;
using ObneRix.Desktop.Views;
using ReactiveUI;
using Serilog;

namespace ObneRix.Tests;

/// <summary>
/// About, the logs screen, the log viewer and the update check, through the classes as the program
/// builds them.
/// </summary>
public class AboutLogsUpdateTests
{
    private static string CoreLogPath => ObneRix.Core.Common.Utils.GetLogPath("BelnoTro.log");

    [AvaloniaFact]
    public async Task About_shows_the_version_opens_its_screens_and_seven_quick_taps_open_the_logs()
    {
        var main = App.Services.GetRequiredService<MainViewModel>();
        var view = new AboutView();
        var about = Assert.IsType<AboutViewModel>(view.DataContext);
        Assert.Equal("1.0.0", about.Version);
        // The app card, the version row and the credits row, each bound to its command.
        Assert.Equal(new ICommand[] { about.OpenWebsiteCommand, about.CopyVersionCommand, about.OpenSourceCreditsCommand },
            view.GetLogicalDescendants().OfType<Button>().Select(button => button.Command));

        await about.OpenSourceCreditsCommand.Execute();
        Assert.IsType<OpenSourceCreditsView>(new AppViewLocator().ResolveView(main.Router.GetCurrentViewModel()));

        // Six taps, a pause longer than two seconds, six more: the count started over.
        for (var i = 0; i < 6; i++)
            await about.VersionTapCommand.Execute();
        await Task.Delay(2100);
        for (var i = 0; i < 6; i++)
            await about.VersionTapCommand.Execute();
        Assert.IsNotType<LogsViewModel>(main.Router.GetCurrentViewModel());

        await about.VersionTapCommand.Execute();
        Assert.IsType<LogsViewModel>(main.Router.GetCurrentViewModel());
    }

    [AvaloniaFact]
    public async Task Logs_show_the_app_and_core_logs_filtered_by_level()
    {
        var marker = Guid.NewGuid().ToString("N");
        Log.Information("info {Marker}", marker);
        Log.Error("error {Marker}", marker);
        File.AppendAllText(CoreLogPath,
            $"+0000 2026-01-01 12:00:00 INFO core info {marker}\n+0000 2026-01-01 12:00:01 ERROR core error {marker}\n");
        var logs = App.Services.GetRequiredService<LogsViewModel>();

        await logs.InitializeAsync();
        Assert.True(logs.IsAppTab);
        Assert.Contains($"[INF] info {marker}", logs.LogContent);
        Assert.Contains($"[ERR] error {marker}", logs.LogContent);

        logs.SelectedLogLevel = "Error";
        Assert.DoesNotContain($"info {marker}", logs.LogContent);
        Assert.Contains($"error {marker}", logs.LogContent);

        await logs.SwitchToKernelTabCommand.Execute();
        Assert.DoesNotContain($"core info {marker}", logs.LogContent);
        Assert.Contains($"core error {marker}", logs.LogContent);
        logs.SelectedLogLevel = "All";
        Assert.Contains($"core info {marker}", logs.LogContent);

        await logs.ClearCommand.Execute();
        Assert.Equal(string.Empty, logs.LogContent);
        await logs.RefreshCommand.Execute();
        Assert.Contains($"core info {marker}", logs.LogContent);
        logs.Dispose();
    }

    [AvaloniaFact]
    public async Task Log_viewer_shows_lines_appended_to_the_core_log_until_it_stops()
    {
        var marker = Guid.NewGuid().ToString("N");
        File.AppendAllText(CoreLogPath, $"first {marker}\n");
        var viewer = App.Services.GetRequiredService<LogViewerViewModel>();

        await viewer.StartWatchingAsync();
        Assert.Contains($"first {marker}", viewer.LogContent);

        File.AppendAllText(CoreLogPath, $"second {marker}\n");
        await TestEnvironment.WaitUntil(() => viewer.LogContent.Contains($"second {marker}"));

        viewer.StopWatching();
        File.AppendAllText(CoreLogPath, $"third {marker}\n");
        await Task.Delay(1000);
        Assert.DoesNotContain($"third {marker}", viewer.LogContent);
    }

    [AvaloniaFact]
    public async Task Update_check_reports_a_newer_appcast_item_and_not_an_equal_one()
    {
        var sparkle = App.Sparkle!;
        AppCastItem? detected = null;
        sparkle.UpdateDetected += (_, args) =>
        {
            args.NextAction = NextUpdateAction.ProhibitUpdate;
            detected = args.LatestVersion;
        };
        var appcast = App.Services.GetRequiredService<ApiClient>().GetUpdateUrl();

        // The test server's appcast lists 1.0.0, the desktop program's own version.
        sparkle.AppCastUrl = appcast;
        await sparkle.StartLoop(doInitialCheck: true);
        Assert.Null(detected);

        var newer = new StandIn("ApiServer", "--port", "{port}", "--version", "9.9.9").WaitForPort();
        sparkle.AppCastUrl = appcast.Replace(TestEnvironment.ApiServer.Url, newer.Url);
        await sparkle.StartLoop(doInitialCheck: true);
        Assert.Equal("9.9.9", detected?.Version);
        sparkle.Dispose();
    }
}
