using System.Reactive;
using System.Text;
using ObneRix.Store;
using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The log viewer window: follows the core log (the file the profile's log.output names) as it
/// grows, polling it, from StartWatchingAsync until StopWatching; the config mode shows the saved
/// profile instead.
/// </summary>
public class LogViewerViewModel : ViewModelBase
{
    private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(500);

    private readonly AppStore _appStore;
    private CancellationTokenSource? _watching;
    private long _position;
    private bool _isLogMode = true;
    private string _logContent = string.Empty;
    private bool _autoScroll = true;
    private string _statusText = string.Empty;
    private DateTime _lastUpdateTime = DateTime.Now;

    public LogViewerViewModel(AppStore appStore)
    {
        _appStore = appStore;

        SwitchToLogCommand = ReactiveCommand.CreateFromTask(() => SwitchModeAsync(true));
        SwitchToConfigCommand = ReactiveCommand.CreateFromTask(() => SwitchModeAsync(false));
        ClearLogCommand = ReactiveCommand.Create(() => { LogContent = string.Empty; });
        ReconnectCommand = ReactiveCommand.CreateFromTask(() => SwitchModeAsync(IsLogMode));
    }

    /// <summary>
    /// The followed file.
    /// </summary>
    public string LogFilePath { get; } = Core.Common.Utils.GetLogPath("BelnoTro.log");

    public bool IsLogMode
    {
        get => _isLogMode;
        private set
        {
            this.RaiseAndSetIfChanged(ref _isLogMode, value);
            this.RaisePropertyChanged(nameof(IsConfigMode));
        }
    }

    public bool IsConfigMode => !IsLogMode;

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

    public string StatusText
    {
        get => _statusText;
        private set => this.RaiseAndSetIfChanged(ref _statusText, value);
    }

    /// <summary>
    /// When the shown text last changed.
    /// </summary>
    public DateTime LastUpdateTime
    {
        get => _lastUpdateTime;
        private set => this.RaiseAndSetIfChanged(ref _lastUpdateTime, value);
    }

    public ReactiveCommand<Unit, Unit> SwitchToLogCommand { get; }
    public ReactiveCommand<Unit, Unit> SwitchToConfigCommand { get; }
    public ReactiveCommand<Unit, Unit> ClearLogCommand { get; }
    public ReactiveCommand<Unit, Unit> ReconnectCommand { get; }

    /// <summary>
    /// Reads the whole file, then keeps appending what is written to it until StopWatching. A
    /// second call starts over from the beginning of the file.
    /// </summary>
    public async Task StartWatchingAsync()
    {
        StopWatching();
        _position = 0;
        LogContent = string.Empty;
        var watching = _watching = new CancellationTokenSource();
        await ReadNewTextAsync();
        _ = WatchAsync(watching.Token);
    }

    /// <summary>
    /// Stops following the file; the shown text stays.
    /// </summary>
    public void StopWatching()
    {
        _watching?.Cancel();
        _watching = null;
        StatusText = "Stopped";
    }

    private async Task WatchAsync(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            try
            {
                await Task.Delay(PollInterval, token);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            await ReadNewTextAsync();
        }
    }

    /// <summary>
    /// Appends what was written since the last read; a file that shrank (truncated or replaced) is
    /// read again from its start.
    /// </summary>
    private async Task ReadNewTextAsync()
    {
        try
        {
            if (!File.Exists(LogFilePath))
            {
                StatusText = $"Waiting for {LogFilePath}";
                return;
            }

            await using var stream = new FileStream(LogFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            if (stream.Length < _position)
            {
                _position = 0;
                LogContent = string.Empty;
            }
            StatusText = $"Watching {LogFilePath}";
            if (stream.Length == _position)
                return;

            stream.Seek(_position, SeekOrigin.Begin);
            var buffer = new byte[stream.Length - _position];
            var read = await stream.ReadAtLeastAsync(buffer, buffer.Length, throwOnEndOfStream: false);
            // Only whole lines are taken, so a line being written is shown once it is complete.
            var end = Array.LastIndexOf(buffer, (byte)'\n', read - 1) + 1;
            if (end == 0)
                return;
            _position += end;
            LogContent += Encoding.UTF8.GetString(buffer, 0, end);
            LastUpdateTime = DateTime.Now;
        }
        catch (IOException ex)
        {
            StatusText = ex.Message;
        }
    }

    private async Task SwitchModeAsync(bool logMode)
    {
        IsLogMode = logMode;
        if (logMode)
        {
            await StartWatchingAsync();
            return;
        }

        StopWatching();
        LogContent = await LogsViewModel.ReadSharedAsync(_appStore.ConfigFilePath);
        StatusText = _appStore.ConfigFilePath;
        LastUpdateTime = DateTime.Now;
    }
}
