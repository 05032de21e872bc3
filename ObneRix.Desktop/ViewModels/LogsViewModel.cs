using System.Reactive;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Platform.Storage;
using ObneRix.Core.Resx;
using ObneRix.Store;
using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The logs screen: the core log (the file the profile's log.output names), the app log (the
/// program's own Serilog file) and the saved profile, with a level filter for the two logs.
/// </summary>
public class LogsViewModel : ViewModelBase, IRoutableViewModel, IDisposable
{
    /// <summary>
    /// A line that starts with a timestamp followed by a level, as Serilog ("... +00:00 [INF] text")
    /// and the core ("+0000 2025-01-01 12:00:00 INFO text") write them.
    /// </summary>
    private static readonly Regex LinePattern = new(
        @"^(?<time>[+\-]?\d[\d\-:.+ T]*?)\s*\[?(?<level>VRB|DBG|INF|WRN|ERR|FTL|TRACE|DEBUG|INFO|WARN|WARNING|ERROR|FATAL|PANIC)\]?(\s+(?<message>.*))?$",
        RegexOptions.Compiled);

    private static readonly string[] Levels = ["All", "Debug", "Info", "Warning", "Error"];

    private readonly AppStore _appStore;
    private readonly List<LogEntry> _entries = new();
    private IDisposable? _levelSubscription;
    private LogTab _tab = LogTab.App;
    private string _logContent = string.Empty;
    private string _selectedLogLevel = Levels[0];
    private bool _autoScroll = true;

    private enum LogTab
    {
        Kernel,
        App,
        Config
    }

    public LogsViewModel(IScreen hostScreen, AppStore appStore)
    {
        HostScreen = hostScreen;
        _appStore = appStore;

        SwitchToKernelTabCommand = ReactiveCommand.CreateFromTask(() => SwitchTabAsync(LogTab.Kernel));
        SwitchToAppTabCommand = ReactiveCommand.CreateFromTask(() => SwitchTabAsync(LogTab.App));
        SwitchToConfigTabCommand = ReactiveCommand.CreateFromTask(() => SwitchTabAsync(LogTab.Config));
        RefreshCommand = ReactiveCommand.CreateFromTask(LoadAsync);
        ClearCommand = ReactiveCommand.Create(Clear);
        ExportCommand = ReactiveCommand.CreateFromTask(ExportAsync);
    }

    public string UrlPathSegment => "logs";
    public IScreen HostScreen { get; }

    public bool IsKernelTab => _tab == LogTab.Kernel;
    public bool IsAppTab => _tab == LogTab.App;
    public bool IsConfigTab => _tab == LogTab.Config;

    public IReadOnlyList<string> LogLevels => Levels;

    /// <summary>
    /// The lowest level shown; "All" also shows lines without a level of their own.
    /// </summary>
    public string SelectedLogLevel
    {
        get => _selectedLogLevel;
        set => this.RaiseAndSetIfChanged(ref _selectedLogLevel, value);
    }

    /// <summary>
    /// The shown text: the filtered log lines, or the config file as it is.
    /// </summary>
    public string LogContent
    {
        get => _logContent;
        set => this.RaiseAndSetIfChanged(ref _logContent, value);
    }

    public bool AutoScroll
    {
        get => _autoScroll;
        set => this.RaiseAndSetIfChanged(ref _autoScroll, value);
    }

    public ReactiveCommand<Unit, Unit> SwitchToKernelTabCommand { get; }
    public ReactiveCommand<Unit, Unit> SwitchToAppTabCommand { get; }
    public ReactiveCommand<Unit, Unit> SwitchToConfigTabCommand { get; }
    public ReactiveCommand<Unit, Unit> RefreshCommand { get; }
    public ReactiveCommand<Unit, Unit> ClearCommand { get; }
    public ReactiveCommand<Unit, Unit> ExportCommand { get; }

    /// <summary>
    /// Reads the current tab's file and re-filters whenever the level changes, until Dispose.
    /// </summary>
    public async Task InitializeAsync()
    {
        _levelSubscription?.Dispose();
        _levelSubscription = this.WhenAnyValue(x => x.SelectedLogLevel)
            .Skip(1)
            .Subscribe(_ => ShowEntries());
        await LoadAsync();
    }

    private async Task SwitchTabAsync(LogTab tab)
    {
        _tab = tab;
        this.RaisePropertyChanged(nameof(IsKernelTab));
        this.RaisePropertyChanged(nameof(IsAppTab));
        this.RaisePropertyChanged(nameof(IsConfigTab));
        await LoadAsync();
    }

    /// <summary>
    /// Re-reads the current tab's file; a file that does not exist yet shows nothing.
    /// </summary>
    private async Task LoadAsync()
    {
        var path = _tab switch
        {
            LogTab.Kernel => Core.Common.Utils.GetLogPath("BelnoTro.log"),
            LogTab.App => App.LogFilePath,
            _ => _appStore.ConfigFilePath
        };
        var text = await ReadSharedAsync(path);

        _entries.Clear();
        if (_tab == LogTab.Config)
        {
            LogContent = text;
            return;
        }

        var level = string.Empty;
        foreach (var line in text.Split('\n'))
        {
            var entry = ParseLine(line.TrimEnd('\r'));
            // Lines without a level of their own (an exception's stack trace) belong to the line
            // above.
            if (entry.Level.Length == 0)
                entry.Level = level;
            level = entry.Level;
            _entries.Add(entry);
        }
        if (_entries.Count > 0 && _entries[^1].FullLine.Length == 0)
            _entries.RemoveAt(_entries.Count - 1);
        ShowEntries();
    }

    /// <summary>
    /// Opens the file for reading while Serilog or the core keeps writing it.
    /// </summary>
    internal static async Task<string> ReadSharedAsync(string path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
            return string.Empty;
        await using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        using var reader = new StreamReader(stream);
        return await reader.ReadToEndAsync();
    }

    private static LogEntry ParseLine(string line)
    {
        var match = LinePattern.Match(line);
        if (!match.Success)
            return new LogEntry { Message = line, FullLine = line };
        return new LogEntry
        {
            Timestamp = match.Groups["time"].Value.Trim(),
            Level = NormalizeLevel(match.Groups["level"].Value),
            Message = match.Groups["message"].Value,
            FullLine = line
        };
    }

    private static string NormalizeLevel(string level) => level switch
    {
        "VRB" or "TRACE" or "DBG" or "DEBUG" => "Debug",
        "INF" or "INFO" => "Info",
        "WRN" or "WARN" or "WARNING" => "Warning",
        _ => "Error"
    };

    private void ShowEntries()
    {
        if (IsConfigTab)
            return;
        var minimum = Array.IndexOf(Levels, SelectedLogLevel);
        LogContent = string.Join(Environment.NewLine, _entries
            .Where(e => minimum <= 0 || Array.IndexOf(Levels, e.Level) >= minimum)
            .Select(e => e.FullLine));
    }

    /// <summary>
    /// Empties the shown text; the file is left as it is, and Refresh reads it again.
    /// </summary>
    private void Clear()
    {
        _entries.Clear();
        LogContent = string.Empty;
    }

    /// <summary>
    /// Writes the shown text to a file the user picks through the main window's storage provider.
    /// </summary>
    private async Task ExportAsync()
    {
        if (Avalonia.Application.Current?.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime desktop
            || TopLevel.GetTopLevel(desktop.MainWindow) is not { } topLevel)
            return;

        var file = await topLevel.StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions
        {
            Title = IxtalioUI.LogsExport,
            SuggestedFileName = IsConfigTab ? "config.json" : IsKernelTab ? "BelnoTro.log" : "ObneRix.log"
        });
        if (file == null)
            return;

        await using var stream = await file.OpenWriteAsync();
        await using var writer = new StreamWriter(stream);
        await writer.WriteAsync(LogContent);
    }

    /// <summary>
    /// Stops following the level; InitializeAsync starts it again when the view shows once more.
    /// </summary>
    public void Dispose()
    {
        _levelSubscription?.Dispose();
        _levelSubscription = null;
    }
}
