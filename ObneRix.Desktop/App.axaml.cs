using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NetSparkleUpdater;
using ObneRix.Api;
using ObneRix.Desktop.Services;
using ObneRix.Desktop.ViewModels;
using ObneRix.Desktop.ViewModels.Accounts;
using ObneRix.Desktop.ViewModels.Rules;
using ObneRix.Desktop.Views;
using ObneRix.Network.Api;
using ObneRix.Services;
using ObneRix.Store;
using ReactiveUI;
using Serilog;

namespace ObneRix.Desktop;

public partial class App : Application
{
    /// <summary>
    /// The environment variable that points the program at its API server.
    /// </summary>
    public const string ApiServerSetting = "OBNERIX_API_SERVER";

    public static IServiceProvider Services { get; private set; } = null!;

    public static SparkleUpdater? Sparkle { get; private set; }

    /// <summary>
    /// The program's own log file.
    /// </summary>
    public static string LogFilePath => Core.Common.Utils.GetLogPath("ObneRix.log");

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        Start();

        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            desktop.MainWindow = new IxtalioSplashWindow
            {
                DataContext = Services.GetRequiredService<SplashViewModel>()
            };
            desktop.Exit += (_, _) => Stop();
        }

        base.OnFrameworkInitializationCompleted();
    }

    /// <summary>
    /// Logging, the service provider, the language, the stored state, the API server setting, the
    /// updater, the single-instance pipe server and the rules' background sync, in that order.
    /// </summary>
    public static void Start()
    {
        Log.Logger = new LoggerConfiguration()
            .MinimumLevel.Debug()
            .WriteTo.File(LogFilePath, shared: true)
            .CreateLogger();

        Services = ConfigureServices();

        _ = LanguageService.Instance;
        var appStore = Services.GetRequiredService<AppStore>();
        Task.Run(appStore.Initialize).Wait();

        var apiClient = Services.GetRequiredService<ApiClient>();
        apiClient.SetApiServer(Environment.GetEnvironmentVariable(ApiServerSetting));
        // The running version is the desktop program's, whichever assembly started the process.
        Sparkle = new SparkleUpdater(apiClient.GetUpdateUrl())
        {
            CurrentVersion = typeof(App).Assembly.GetName().Version!.ToString()
        };

        _ = Services.GetRequiredService<SingleInstancePipeManager>().StartPipeServer();
        Services.GetRequiredService<MyRulesSyncService>().StartBackgroundSync(TimeSpan.FromSeconds(30));
    }

    private static void Stop()
    {
        Sparkle?.Dispose();
        Services.GetRequiredService<MyRulesSyncService>().StopBackgroundSync();
        Log.CloseAndFlush();
    }

    private static IServiceProvider ConfigureServices()
    {
        var services = new ServiceCollection();
        services.AddLogging(builder => builder.SetMinimumLevel(LogLevel.Debug).AddSerilog(dispose: false));

        services.AddSingleton<IRestServiceFactory, RestServiceFactory>();
        services.AddSingleton<ApiClient>();
        services.AddSingleton<AppStore>();
        services.AddSingleton(sp => sp.GetRequiredService<ApiClient>().GetApiService());

        services.AddSingleton<SingleInstancePipeManager>();
        services.AddSingleton<WindowMessageListener>();
        services.AddSingleton<RulesDbService>();
        services.AddSingleton<MyRulesDbService>();
        services.AddSingleton<MyRulesSyncService>();

        services.AddSingleton<MainViewModel>();
        services.AddSingleton<IScreen>(sp => sp.GetRequiredService<MainViewModel>());
        services.AddSingleton<MainWindowViewModel>();
        services.AddTransient<SplashViewModel>();
        services.AddTransient<TitleBarLeftContentViewModel>();
        services.AddTransient<LandingViewModel>();
        services.AddTransient<LoginViewModel>();
        services.AddTransient<RegisterViewModel>();
        services.AddTransient<ForgotPasswordViewModel>();
        services.AddSingleton<HomeViewModel>();
        services.AddSingleton<ServerListViewModel>();
        services.AddTransient<AccountSettingsViewModel>();
        services.AddTransient<ChangePasswordDialogViewModel>();
        services.AddTransient<BindEmailDialogViewModel>();
        services.AddTransient<ForgotPasswordDialogViewModel>();
        services.AddTransient<DeleteAccountDialogViewModel>();
        services.AddTransient<PlanViewModel>();
        services.AddTransient<HelpViewModel>();
        services.AddTransient<FeedbackDialogViewModel>();
        services.AddTransient<LogsViewModel>();
        services.AddTransient<LogViewerViewModel>();
        services.AddTransient<AboutViewModel>();
        services.AddTransient<AppDescriptionViewModel>();
        services.AddTransient<OpenSourceCreditsViewModel>();
        services.AddTransient<SettingsViewModel>();
        services.AddSingleton<RuleListViewModel>();
        services.AddTransient<RuleSelectionViewModel>();
        services.AddTransient<RuleEditViewModel>();

        return services.BuildServiceProvider();
    }
}
