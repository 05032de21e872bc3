// Stand-in for NetSparkleUpdater (not served for this setup): only the members ObneRix uses.
using NetSparkleUpdater.Enums;

namespace NetSparkleUpdater;

public class UpdateDetectedEventArgs(AppCastItem latestVersion) : EventArgs
{
    /// <summary>Set by a handler to choose what happens next.</summary>
    public NextUpdateAction NextAction { get; set; } = NextUpdateAction.PerformUpdateUnattended;

    /// <summary>The newest release in the appcast (newer than the running version).</summary>
    public AppCastItem LatestVersion { get; } = latestVersion;
}

/// <summary>Handler for SparkleUpdater.DownloadFinished: the release and the downloaded file's path.</summary>
public delegate void DownloadFinishedHandler(AppCastItem item, string path);
