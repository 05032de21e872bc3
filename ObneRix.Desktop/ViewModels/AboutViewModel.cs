/*
 * Backs an About page that the ReactiveUI router reaches under the "about" segment. The
 * constructor wires every command: three open fixed web pages through the OS shell, two navigate
 * to credits and description view models resolved from the service provider, and a tap counter
 * opens the logs page after seven quick taps. Copying the version also counts as a tap. The
 * version string is resolved once, at construction, from assembly metadata with fallbacks. The tap
 * count and the last tap time persist on the instance between calls.
 */
using System;
using System.Reactive;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

using Utils = ObneRix.Core.Common.Utils;

public class AboutViewModel : ViewModelBase, IRoutableViewModel
{
    private readonly IServiceProvider _serviceProvider;
    /// <summary>
    /// Starts at MinValue so the first tap always falls outside the two-second window.
    /// </summary>
    private DateTime _lastVersionTap = DateTime.MinValue;
    private int _versionTapCount;
    /// <summary>
    /// Initial value, overwritten in the constructor by GetApplicationVersion.
    /// </summary>
    private string _version = "1.1.1";

    public AboutViewModel(IScreen hostScreen, IServiceProvider serviceProvider)
    {
        HostScreen = hostScreen;
        _serviceProvider = serviceProvider;

        OpenTermsOfUseCommand = ReactiveCommand.Create(() =>
        {
            OpenUrl("https://docs.product.example/legal/terms-of-use");
        });

        OpenPrivacyPolicyCommand = ReactiveCommand.Create(() =>
        {
            OpenUrl("https://docs.product.example/legal/privacy-policy");
        });

        OpenWebsiteCommand = ReactiveCommand.Create(() =>
        {
            OpenUrl("https://www.product-home.example/");
        });

        // CreateFromTask because the clipboard write is asynchronous.
        CopyVersionCommand = ReactiveCommand.CreateFromTask(ExecuteCopyVersionAsync);
        OpenSourceCreditsCommand = ReactiveCommand.Create(ExecuteOpenSourceCredits);
        OpenAppDescriptionCommand = ReactiveCommand.Create(ExecuteOpenAppDescription);
        VersionTapCommand = ReactiveCommand.Create(ExecuteVersionTap);

        // Read only here. The setter raises a change notification so bound views update.
        Version = GetApplicationVersion();
    }

    /// <summary>
    /// Computed on every read and not cached. This class raises no change notification for it.
    /// </summary>
    public string Title => GetLocalizedString("AboutTitle");

    public string UrlPathSegment => "about";

    public IScreen HostScreen { get; }

    public string Version
    {
        get => _version;
        set => this.RaiseAndSetIfChanged(ref _version, value);
    }

    public ReactiveCommand<Unit, Unit> OpenTermsOfUseCommand { get; }
    public ReactiveCommand<Unit, Unit> OpenPrivacyPolicyCommand { get; }
    public ReactiveCommand<Unit, Unit> OpenSourceCreditsCommand { get; }
    public ReactiveCommand<Unit, Unit> OpenAppDescriptionCommand { get; }
    public ReactiveCommand<Unit, Unit> VersionTapCommand { get; }
    public ReactiveCommand<Unit, Unit> OpenWebsiteCommand { get; }
    public ReactiveCommand<Unit, Unit> CopyVersionCommand { get; }

    private string GetApplicationVersion()
    {
        try
        {
            // Try to get version from assembly
            var assembly = Assembly.GetExecutingAssembly();
            
            // First try to get from AssemblyName version
            var assemblyName = assembly.GetName();
            if (assemblyName.Version != null)
            {
                return assemblyName.Version.ToString(3); // Major.Minor.Build
            }
            
            // Try to get from assembly file version info
            var assemblyLocation = assembly.Location;
            // Location is empty for assemblies loaded from memory or bundled into a single file,
            // so the file lookup is skipped.
            if (!string.IsNullOrEmpty(assemblyLocation))
            {
                var versionInfo = FileVersionInfo.GetVersionInfo(assemblyLocation);
                if (!string.IsNullOrEmpty(versionInfo.ProductVersion))
                {
                    return versionInfo.ProductVersion;
                }
            }
            
            // Fallback to Utils method
            return Utils.GetVersionInfo();
        }
        catch (Exception)
        {
            // Any exception from the lookups yields the same string the field starts with.
            return "1.1.1";
        }
    }

    /// <summary>
    /// A click on the version row counts as a version tap and copies the version through the main
    /// window's clipboard.
    /// </summary>
    private async Task ExecuteCopyVersionAsync()
    {
        // Counts as a tap first, so repeated clicks on the version row still reach the seven-tap
        // logs gesture.
        ExecuteVersionTap();
        // Copies only under the classic desktop lifetime with a main window that exposes a
        // clipboard. Otherwise the copy is skipped without an error.
        if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop
            && TopLevel.GetTopLevel(desktop.MainWindow)?.Clipboard is { } clipboard)
        {
            await clipboard.SetTextAsync(Version);
        }
    }

    private void ExecuteOpenSourceCredits()
    {
        var viewModel = _serviceProvider.GetRequiredService<OpenSourceCreditsViewModel>();
        // Execute returns an observable that does nothing until subscribed. Without Subscribe, no
        // navigation happens.
        HostScreen.Router.Navigate.Execute(viewModel).Subscribe();
    }

    private void ExecuteOpenAppDescription()
    {
        var viewModel = _serviceProvider.GetRequiredService<AppDescriptionViewModel>();
        HostScreen.Router.Navigate.Execute(viewModel).Subscribe();
    }

    private void ExecuteVersionTap()
    {
        var now = DateTime.Now;
        
        // Reset counter if more than 2 seconds passed since last tap
        if ((now - _lastVersionTap).TotalSeconds > 2)
        {
            _versionTapCount = 0;
        }
        
        _lastVersionTap = now;
        _versionTapCount++;

        // 7 taps to open logs
        if (_versionTapCount >= 7)
        {
            // Reset before navigating, so returning to this page needs seven fresh taps.
            _versionTapCount = 0;
            var logsViewModel = _serviceProvider.GetRequiredService<LogsViewModel>();
            HostScreen.Router.Navigate.Execute(logsViewModel).Subscribe();
        }
    }

    private void OpenUrl(string url)
    {
        try
        {
            // Windows opens the URL through shell execute, macOS through "open" and Linux through
            // "xdg-open". On any other platform nothing is launched.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                Process.Start("open", url);
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                Process.Start("xdg-open", url);
            }
        }
        catch (Exception)
        {
        }
    }
}
