/*
 * Main window code-behind that sets the view model, builds a system tray icon with a context menu,
 * and reacts to string messages posted on the ReactiveUI message bus. The tray VPN item and the
 * bus handlers share _isVpnOn. A tray click flips it right away, and "VpnOn"/"VpnOff" messages
 * later overwrite it with the reported state. On load it points App.Sparkle at the update feed,
 * asks the user before downloading a new version, and installs it once the download finishes.
 * Closing the window only hides it, unless the tray Exit item set forceClose first.
 */
using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ObneRix.Desktop.ViewModels;
using Avalonia.Interactivity;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;
using Protocol;
using Serilog;
using System.IO;
using Avalonia.Media;
using ObneRix.Api;
using ObneRix.Core;
using ObneRix.Core.Resx;
using ObneRix.Desktop.Managers;
using ObneRix.Desktop.Services;
using Avalonia.Collections;
using Avalonia.Platform;
using Avalonia.Threading;
using NetSparkleUpdater;
using NetSparkleUpdater.AppCastHandlers;
using NetSparkleUpdater.Enums;
using ObneRix.Store;
using Microsoft.Extensions.Logging;
using Ursa.Controls;

namespace ObneRix.Desktop.Views;

public partial class MainWindow : Window
{
    /// <summary>
    /// Either the first icon already registered on the application or one created in
    /// InitializeTrayIcon.
    /// </summary>
    private TrayIcon? _trayIcon;
    /// <summary>
    /// The menu item fields are assigned in InitializeTrayIcon, which the constructor calls before
    /// either bus subscription is made.
    /// </summary>
    private NativeMenuItem vpnSwitch;
    private NativeMenuItem membershipItem;
    private NativeMenuItem showItem;
    private NativeMenuItem exitItem;
    private NativeMenuItemSeparator separator;
    private readonly WindowMessageListener? _messageListener;
    /// <summary>
    /// The tray's own view of VPN state. It starts false, so the first header offers to turn the
    /// VPN on.
    /// </summary>
    private bool _isVpnOn = false;
    /// <summary>
    /// Milliseconds allowed between two tray clicks for them to count as a double click.
    /// </summary>
    private const int DoubleClickThreshold = 500;
    /// <summary>
    /// Set only in ExitApplication, so OnWindowClosing lets the close go through instead of hiding
    /// the window.
    /// </summary>
    private bool forceClose;
    /// <summary>
    /// MinValue makes the gap to the first click huge, so a single first click never counts as a
    /// double click.
    /// </summary>
    private DateTime _lastClickTime = DateTime.MinValue;

    public MainWindow()
    {
        InitializeComponent();
        Title = "ObneRix.Desktop";
        // GetService returns null for an unregistered type, which would leave the window without a
        // DataContext.
        DataContext = App.Services.GetService<MainWindowViewModel>();

        InitializeTrayIcon();

        // 初始化窗口消息监听器并传入窗口句柄
        _messageListener = App.Services.GetService<WindowMessageListener>();
        if (_messageListener != null)
        {
            _messageListener.StartListening(this);
            // Stops the listener for this window when it closes; a close that OnWindowClosing
            // cancels still raises Closing.
            Closing += (s, e) => _messageListener.StopListening(this);
        }

        // 在 app 启动时，如果语言发生变化，刷新托盘菜单、VPN 状态、MembershipItem 等
        MessageBus.Current.Listen<string>().Subscribe((data) =>
        {
            // Each string message is compared against every case here. The VPN state messages are
            // handled by the second subscription in InitializeTrayIcon.
            if( data == "LanguageChanged")
            {
                UpdateMenuTexts();
            }

            if (data == "UpdateMenu")
            {
                UpdateMenuItemVisible();
            }

            if (data == "StopVpn")
            {
                // The pipe write runs on the thread pool so the bus callback does not wait on it.
                // Failures are only logged.
                Task.Run(async () =>
                {
                    try
                    {
                        // 向管道客户端发送停止命令
                        await PipeClientManager.Instance.WriteMessageAsync(new PipeCommand("Stop", ""));
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, "Error stopping VPN");
                    }
                });
            }

            if (data == "ClearUserRulesCache")
            {
                Task.Run(async () =>
                {
                    try
                    {
                        // 获取用户规则数据库服务并清空缓存
                        var userRulesDbService = App.Services.GetService<MyRulesDbService>();
                        if (userRulesDbService != null)
                        {
                            await userRulesDbService.ClearAllRulesAsync();
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, "Error clearing user rules cache");
                    }
                });
            }
        });

        // The handler catches and logs any exception. A throw in an early step skips the later
        // ones, including the final menu visibility refresh.
        Loaded += async (s, e) =>
        {
            try
            {
                // 设置窗口边框以支持 Win7 兼容性
                SetupWindowBorderForCompatibility();
                
                // 初始化并启动 ObneRix 自定义协议的注册
                new UrlProtocolRegistrar().RegisterUrlProtocol();

                // sparkle
                var webClient = App.Services.GetService<ApiClient>();
                if (App.Sparkle != null && webClient != null)
                {
                    // The feed URL is set before StartLoop, so the initial check already uses the
                    // ApiClient address.
                    App.Sparkle.AppCastUrl = webClient.GetUpdateUrl();
                    App.Sparkle.DownloadFinished += Update_DownloadFinished;
                    App.Sparkle.UpdateDetected += (sender, args) =>
                    {
                        // ProhibitUpdate stops the updater from acting on its own; the user's
                        // answer in the dialog below decides what happens next.
                        args.NextAction = NextUpdateAction.ProhibitUpdate;
                        Task.Run(async () =>
                        {
                            if (args.LatestVersion != null)
                            {
                                Log.Information("New version available: {Version}", args.LatestVersion.Version);
                                // 发送更新弹窗
                                // 弹窗让用户确认是否更新
                                try
                                {
                                    // The dialog has to run on the UI thread, but this code runs
                                    // inside Task.Run, so it is marshalled through the Dispatcher
                                    // and awaited for the result.
                                    var result = await Dispatcher.UIThread.InvokeAsync(async () =>
                                        await MessageBox.ShowAsync(
                                            message: IxtalioUI.DownloadAndInstallUpdate,
                                            title: string.Format(IxtalioUI.NewVersionAvailable, args.LatestVersion.Version),
                                            icon: MessageBoxIcon.Question,
                                            button: MessageBoxButton.YesNo));
                                    if (result == MessageBoxResult.Yes)
                                    {
                                        // 用户确认更新，开始下载
                                        await App.Sparkle.InitAndBeginDownload(args.LatestVersion);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex, "Update prompt failed");
                                }
                            }
                        });
                    };
                    // doInitialCheck: true makes the loop check for updates at once, rather than
                    // waiting for its first interval.
                    await App.Sparkle.StartLoop(doInitialCheck: true);
                }
                // Applies the login-dependent menu visibility once the window has loaded.
                UpdateMenuItemVisible();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error in MainWindow Loaded handler");
            }
        };
    }
    
    /// <summary>
    /// Installs the downloaded update on a background task. An install failure is logged and not
    /// rethrown.
    /// </summary>
    private void Update_DownloadFinished(AppCastItem item, string path)
    {
        Log.Information("Update downloaded: {Path}", path);
        if (App.Sparkle != null)
        {
            Task.Run(async () =>
            {
                try
                {
                    await App.Sparkle.InstallUpdate(item, path);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Error installing update");
                }
            });
        }
    }

    /// <summary>
    /// 设置窗口边框以支持 Windows 7
    /// </summary>
    private void SetupWindowBorderForCompatibility()
    {
        WindowCompatibilityHelper.SetupWindowBorderForCompatibility(this, "WindowBorder");
    }

    /// <summary>
    /// The VPN item, the membership item and the separator are shown only when the user is logged
    /// in. Show and Exit are always made visible. If AppStore cannot be resolved, every item keeps
    /// its current visibility.
    /// </summary>
    private void UpdateMenuItemVisible()
    {
        var appStore = App.Services.GetService<AppStore>();

        
        if (appStore == null)
        {
            Log.Error("AppStore service is not available.");
            return;
        }

        if (appStore.UserState.IsLoggedIn)
        {
            if (vpnSwitch != null)
            {
                vpnSwitch.IsVisible = true;
            }
            if (membershipItem != null)
            {
                membershipItem.IsVisible = true;
            }
            if (separator != null)
            {
                separator.IsVisible = true;
            }
        }
        else
        {
            if (vpnSwitch != null)
            {
                vpnSwitch.IsVisible = false;
            }
            if (membershipItem != null)
            {
                membershipItem.IsVisible = false;
            }
            if (separator != null)
            {
                separator.IsVisible = false;
            }
        }
        
        // 显示窗口和退出两个菜单始终可见
        if (showItem != null)
        {
            showItem.IsVisible = true;
        }
        if (exitItem != null)
        {
            exitItem.IsVisible = true;
        }
    }

    private void UpdateMenuTexts()
    {
        if (vpnSwitch != null)
        {
            // The header names the opposite action: while the VPN is on it offers VpnOff, and
            // while it is off it offers VpnOn.
            vpnSwitch.Header = _isVpnOn ? IxtalioUI.VpnOff : IxtalioUI.VpnOn;
        }

        if (membershipItem != null)
        {
            membershipItem.Header = IxtalioUI.Subscribe;
        }
        
        if (showItem != null)
        {
            showItem.Header = IxtalioUI.ShowMainWindow;
        }
        
        if (exitItem != null)
        {
            exitItem.Header = IxtalioUI.Exit;
        }
    }

    /// <summary>
    /// Reuses the first registered tray icon, or creates and registers a new one from the embedded
    /// icon asset. A creation failure is only logged.
    /// </summary>
    private void InitializeTrayIcon()
    {
        // 1. 获取现有 TrayIcon 或创建新的
        var trayIcons = TrayIcon.GetIcons(Application.Current!);
        if (trayIcons != null && trayIcons.Count > 0)
        {
            _trayIcon = trayIcons[0];
        }
        else
        {
            try
            {
                var iconStream = AssetLoader.Open(new Uri("avares://ObneRix.Desktop/Assets/hakonyan.ico"));

                _trayIcon = new TrayIcon
                {
                    Icon = new WindowIcon(iconStream),
                    ToolTipText = IxtalioUI.AppName,
                    IsVisible = true
                };

                var icons = new TrayIcons();
                icons.Add(_trayIcon);

                TrayIcon.SetIcons(Application.Current!, icons);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to create TrayIcon");
            }
        }

        // Clicked feeds the double-click detection in TrayIcon_Clicked.
        _trayIcon!.Clicked += TrayIcon_Clicked;

        // 2. 创建托盘菜单
        var menu = new NativeMenu();

        // Each item is created with the current localized text; UpdateMenuTexts rewrites these
        // headers when the language changes.
        vpnSwitch = new NativeMenuItem(IxtalioUI.VpnOn);
        vpnSwitch.Click += StartStopVpn;
        menu.Items.Add(vpnSwitch);
        
        membershipItem = new NativeMenuItem(IxtalioUI.Subscribe);
        membershipItem.Click += ShowMemberShip;
        menu.Items.Add(membershipItem);

        separator = new NativeMenuItemSeparator();
        menu.Items.Add(separator);
        
        // 添加显示窗口菜单项
        showItem = new NativeMenuItem(IxtalioUI.ShowMainWindow);
        showItem.Click += ShowMainWindow;
        menu.Items.Add(showItem);
        
        // 添加退出菜单项
        exitItem = new NativeMenuItem(IxtalioUI.Exit);
        exitItem.Click += ExitApplication;
        menu.Items.Add(exitItem);

        _trayIcon.Menu = menu;
        _trayIcon.IsVisible = true;

        // Bus messages can come from any thread, so state and header changes are posted to the UI
        // thread.
        MessageBus.Current.Listen<string>().Subscribe((data) =>
        {
            if (data == "VpnOn")
            {
                // UI 跟随 VPN 状态更新
                Dispatcher.UIThread.Post(() =>
                {
                    _isVpnOn = true;
                    vpnSwitch.Header = IxtalioUI.VpnOff;
                });
            }
            else if (data == "VpnOff")
            {
                Dispatcher.UIThread.Post(() =>
                {
                    _isVpnOn = false;
                    vpnSwitch.Header = IxtalioUI.VpnOn;
                });
            }
            else if (data == "StartStopVpn")
            {
                // UI 按钮点击时，仅刷新 header
                Dispatcher.UIThread.Post(() =>
                {
                    // This path leaves _isVpnOn unchanged and only redraws the header from it.
                    // StartStopVpn sends this same message after flipping the flag, so its change
                    // is applied here as well.
                    vpnSwitch.Header = _isVpnOn ? IxtalioUI.VpnOff : IxtalioUI.VpnOn;
                });
            }
        });


    }

    /// <summary>
    /// The flag is flipped before the request is sent so the header changes immediately. The real
    /// result arrives later as "VpnOn" or "VpnOff" and overrides it.
    /// </summary>
    private void StartStopVpn(object? sender, EventArgs e)
    {
        // 切换 UI 状态
        _isVpnOn = !_isVpnOn;
        UpdateMenuTexts();

        // 发送消息，由 ViewModel 转发给 Space
        MessageBus.Current.SendMessage("StartStopVpn");
    }

    /// <summary>
    /// Show and Activate bring the window back after it was hidden; setting Normal also restores it
    /// from a minimized state.
    /// </summary>
    private void ShowMainWindow(object? sender, EventArgs e)
    {
        this.Show();
        this.Activate();
        this.WindowState = WindowState.Normal;
    }
    
    /// <summary>
    /// Brings the window forward first, then sets index 3 on MainViewModel if that service
    /// resolves.
    /// </summary>
    private void ShowMemberShip(object? sender, EventArgs e)
    {
        ShowMainWindow(sender, e);
        var viewModel = App.Services.GetService<MainViewModel>();
        if (viewModel != null)
        {
            viewModel.SelectedMenuIndex = 3;
        }
    }

    private void TrayIcon_Clicked(object? sender, EventArgs e)
    {
        DateTime currentTime = DateTime.Now;
        // Example: clicks at 0 ms and 300 ms differ by 300, which is within 500, so the window
        // opens. A third click at 600 ms is compared against MinValue and is only stored.
        if ((currentTime - _lastClickTime).TotalMilliseconds <= DoubleClickThreshold)
        {
            // 双击事件
            ShowMainWindow(sender, e);
            _lastClickTime = DateTime.MinValue; // 重置上次点击时间，避免三击误判为双击
        }
        else
        {
            _lastClickTime = currentTime;
        }
    }

    /// <summary>
    /// The tray icon is disposed before the window closes. forceClose is set before Close so the
    /// closing handler does not cancel it.
    /// </summary>
    private void ExitApplication(object? sender, EventArgs e)
    {
        // 清理托盘资源
        _trayIcon?.Dispose();
        
        // 关闭主窗口
        forceClose = true;
        Close();
    }

    // 添加窗口关闭事件处理方法
    private void OnWindowClosing(object sender, WindowClosingEventArgs e)
    {
        // Closes requested through Exit pass unchanged; any other close is cancelled and the
        // window is hidden, so the app stays in the tray.
        if (forceClose)
            return;

        // 阻止关闭窗口，改为隐藏
        e.Cancel = true;
        this.Hide();
    }
}
