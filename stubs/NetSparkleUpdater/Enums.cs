// Stand-in for NetSparkleUpdater (not served for this setup): only the members ObneRix uses.
namespace NetSparkleUpdater.Enums;

/// <summary>What the updater does after UpdateDetected handlers return.</summary>
public enum NextUpdateAction
{
    /// <summary>Default: the updater downloads the update itself (then raises DownloadFinished).</summary>
    PerformUpdateUnattended,

    /// <summary>The updater does nothing more; the handler takes over.</summary>
    ProhibitUpdate,
}
