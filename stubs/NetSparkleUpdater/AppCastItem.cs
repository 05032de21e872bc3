// Stand-in for NetSparkleUpdater (not served for this setup): only the members ObneRix uses.
namespace NetSparkleUpdater;

/// <summary>One release listed in the appcast.</summary>
public class AppCastItem
{
    public string? Title { get; set; }

    /// <summary>The release's version as written in the appcast (sparkle:version).</summary>
    public string? Version { get; set; }

    /// <summary>The enclosure URL of the installer.</summary>
    public string? DownloadLink { get; set; }
}
