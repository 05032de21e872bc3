using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.ReactiveUI;
using ObneRix.Desktop;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
[assembly: Avalonia.Headless.AvaloniaTestApplication(typeof(ObneRix.Tests.TestEnvironment))]
// One App and one dispatcher for the run, as in the program: its services start once, and work a
// screen started (a save resuming on the UI thread) is not cut off when a test ends.
[assembly: Avalonia.Headless.AvaloniaTestIsolation(Avalonia.Headless.AvaloniaTestIsolationLevel.PerAssembly)]

namespace ObneRix.Tests;

/// <summary>
/// Points the application data folder at a fresh temporary folder before any test runs, so the
/// state files the program writes never touch the user's own; starts the API server stand-in, pointing
/// the program at it with its setting, and the VPN service stand-in; and starts the program's App headless, through its
/// own start-up, for the tests of screens.
/// </summary>
internal static class TestEnvironment
{
    public static readonly string AppDataRoot = Path.Combine(Path.GetTempPath(), "obnerix-tests-" + Guid.NewGuid().ToString("N"));

    private static readonly Lazy<StandIn> _apiServer = new(() =>
    {
        var server = new StandIn("ApiServer", "--port", "{port}").WaitForPort();
        Environment.SetEnvironmentVariable(App.ApiServerSetting, server.Url);
        return server;
    });

    private static readonly Lazy<StandIn> _vpnService = new(() =>
    {
        var service = new StandIn("VpnService");
        service.WaitForLine("VPN service stand-in listening").Wait();
        return service;
    });

    /// <summary>
    /// Started on first use, and before the App starts, since the program reads its setting then.
    /// </summary>
    public static StandIn ApiServer => _apiServer.Value;

    public static StandIn VpnService => _vpnService.Value;

    /// <summary>
    /// Every window the program opened (message boxes among them), newest last.
    /// </summary>
    public static List<Window> OpenedWindows { get; } = [];

    [ModuleInitializer]
    internal static void Initialize()
    {
        Directory.CreateDirectory(AppDataRoot);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppDataRoot);
        // Named pipes are sockets in the temporary folder: a folder of the run's own keeps its pipes
        // (the VPN service's, the single-instance one) apart from any other copy of the program.
        Environment.SetEnvironmentVariable("TMPDIR", AppDataRoot);
        // As at the program's start: the language service sets the culture the API client sends.
        _ = ObneRix.Services.LanguageService.Instance;
    }

    public static AppBuilder BuildAvaloniaApp()
    {
        _ = ApiServer;
        _ = VpnService;
        return AppBuilder.Configure<App>()
            .UseHeadless(new AvaloniaHeadlessPlatformOptions())
            .UseReactiveUI()
            .AfterSetup(_ => Window.WindowOpenedEvent.AddClassHandler<Window>((window, _) => OpenedWindows.Add(window)));
    }

    public static string StateFile(string name) => Path.Combine(AppDataRoot, "ObneRix", name);

    /// <summary>
    /// Lets the UI thread run until the condition holds, at most ten seconds.
    /// </summary>
    public static async Task WaitUntil(Func<bool> condition)
    {
        for (var i = 0; i < 500 && !condition(); i++)
            await Task.Delay(20);
        Assert.True(condition(), "condition not reached in time");
    }
}
