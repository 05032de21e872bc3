// Stand-in for NetSparkleUpdater (not served for this setup): only the members ObneRix uses.
using System.Diagnostics;
using System.Reflection;
using NetSparkleUpdater.AppCastHandlers;
using NetSparkleUpdater.Enums;

namespace NetSparkleUpdater;

/// <summary>
/// Checks an appcast for a release newer than the running program, downloads its installer and
/// hands the file to the system. No user interface of its own: callers react to the events.
/// </summary>
public class SparkleUpdater(string appcastUrl) : IDisposable
{
    private static readonly TimeSpan CheckInterval = TimeSpan.FromHours(1);
    private static readonly TimeSpan AppCastTimeout = TimeSpan.FromSeconds(30);
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromMinutes(30) };

    private CancellationTokenSource? _loop;

    public string AppCastUrl { get; set; } = appcastUrl;

    /// <summary>The running program's version; defaults to the entry assembly's version.</summary>
    public string CurrentVersion { get; set; } =
        Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "0.0.0.0";

    /// <summary>Raised (on a worker thread) when the appcast lists a newer release.</summary>
    public event EventHandler<UpdateDetectedEventArgs>? UpdateDetected;

    /// <summary>Raised (on a worker thread) when an installer has been downloaded.</summary>
    public event DownloadFinishedHandler? DownloadFinished;

    /// <summary>
    /// Runs the first check (if asked) and returns when it is done; checks again every hour in the
    /// background until Dispose. A failed check is written to Trace and does not throw.
    /// </summary>
    public async Task StartLoop(bool doInitialCheck)
    {
        _loop?.Cancel();
        var loop = _loop = new CancellationTokenSource();
        if (doInitialCheck)
            await CheckQuietlyAsync(loop.Token).ConfigureAwait(false);
        _ = Task.Run(async () =>
        {
            using var timer = new PeriodicTimer(CheckInterval);
            try
            {
                while (await timer.WaitForNextTickAsync(loop.Token).ConfigureAwait(false))
                    await CheckQuietlyAsync(loop.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
        });
    }

    private async Task CheckQuietlyAsync(CancellationToken token)
    {
        try
        {
            await CheckForUpdateAsync(token).ConfigureAwait(false);
        }
        catch (Exception ex) when (!token.IsCancellationRequested)
        {
            Trace.TraceWarning($"Update check failed: {ex.Message}");
        }
        catch (OperationCanceledException)
        {
        }
    }

    private async Task CheckForUpdateAsync(CancellationToken token)
    {
        using var timeout = CancellationTokenSource.CreateLinkedTokenSource(token);
        timeout.CancelAfter(AppCastTimeout);
        var xml = await Http.GetStringAsync(AppCastUrl, timeout.Token).ConfigureAwait(false);

        var latest = AppCastReader.Newest(AppCastReader.Parse(xml));
        var current = AppCastReader.ParseVersion(CurrentVersion) ?? new Version(0, 0, 0, 0);
        if (latest is null || AppCastReader.ParseVersion(latest.Version) <= current)
            return;

        var args = new UpdateDetectedEventArgs(latest);
        UpdateDetected?.Invoke(this, args);
        if (args.NextAction != NextUpdateAction.ProhibitUpdate)
            await InitAndBeginDownload(latest).ConfigureAwait(false);
    }

    /// <summary>Downloads the item's installer to a new temp folder, then raises DownloadFinished.</summary>
    public async Task InitAndBeginDownload(AppCastItem item)
    {
        if (string.IsNullOrEmpty(item.DownloadLink))
            throw new InvalidOperationException("The appcast item has no download link.");

        var uri = new Uri(item.DownloadLink);
        var name = Path.GetFileName(uri.LocalPath);
        if (string.IsNullOrWhiteSpace(name))
            name = $"update-{item.Version}";
        var path = Path.Combine(Directory.CreateTempSubdirectory("sparkle-").FullName, name);

        using (var response = await Http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
        {
            response.EnsureSuccessStatusCode();
            await using var file = File.Create(path);
            await response.Content.CopyToAsync(file).ConfigureAwait(false);
        }

        DownloadFinished?.Invoke(item, path);
    }

    /// <summary>
    /// Opens the downloaded installer with the system (the shell on Windows, open on macOS, xdg-open elsewhere).
    /// It does not close this program.
    /// </summary>
    public Task InstallUpdate(AppCastItem item, string path)
    {
        var start = OperatingSystem.IsWindows()
            ? new ProcessStartInfo(path) { UseShellExecute = true }
            : new ProcessStartInfo(OperatingSystem.IsMacOS() ? "open" : "xdg-open") { ArgumentList = { path } };
        using var process = Process.Start(start);
        return Task.CompletedTask;
    }

    /// <summary>Stops the periodic checks.</summary>
    public void Dispose()
    {
        _loop?.Cancel();
        _loop = null;
        GC.SuppressFinalize(this);
    }
}
