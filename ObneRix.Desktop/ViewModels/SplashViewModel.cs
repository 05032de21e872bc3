/*
 * Backs a splash screen that shows the app name, slogan and a version read from the running
 * assembly's file metadata. The constructor sets the version, builds the display text from it,
 * then starts a dispatcher timer. Three seconds later the timer raises RequestClose with true,
 * while Close raises it with false at once.
 */
using System;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Reflection;
using Avalonia.Threading;
using ObneRix.Core.Resx;
using Irihi.Avalonia.Shared.Contracts;
using ReactiveUI;
using Serilog;

namespace ObneRix.Desktop.ViewModels;

public class SplashViewModel : ReactiveObject, IRoutableViewModel, IDialogContext
{
    public string AppName => IxtalioUI.AppName;
    public string AppSlogan => IxtalioUI.AppSlogan;
    public string Version
    {
        get => _version;
        set => this.RaiseAndSetIfChanged(ref _version, value);
    }

    public string VersionDisplay { get; set; } = string.Empty;
    public string UrlPathSegment => "splash";
    public IScreen HostScreen { get; }
    private string _version = "1.0.0";

    public SplashViewModel(IScreen screen)
    {
        HostScreen = screen;
        // If the location is empty or the lookup throws, Version stays "1.0.0", so the splash
        // still shows something.
        try
        {
            var assemblyLocation = Assembly.GetExecutingAssembly().Location;
            if (!string.IsNullOrEmpty(assemblyLocation))
            {
                var fvi = FileVersionInfo.GetVersionInfo(assemblyLocation);
                Version = fvi.ProductVersion ?? "1.0.0";
            }
        }
        catch { /* ignore */ }
        // VersionDisplay raises no change notification, so it must be built here, after Version is
        // final.
        VersionDisplay = string.Format(IxtalioUI.VersionText, Version);
        DispatcherTimer.Run(OnUpdate, TimeSpan.FromSeconds(3));
    }

    public event EventHandler<object?>? RequestClose;
    /// <summary>
    /// Returning false stops the timer, so this runs only once.
    /// </summary>
    private bool OnUpdate()
    {
        RequestClose?.Invoke(this, true);
        return false;
    }
    public void Close()
    {
        RequestClose?.Invoke(this, false);
    }
}
