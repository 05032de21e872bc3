// Stand-in for NetSparkleUpdater (not served for this setup): only the members ObneRix uses.
using System.Xml.Linq;

namespace NetSparkleUpdater.AppCastHandlers;

/// <summary>Reads a Sparkle appcast: an RSS feed whose items carry an enclosure with the installer.</summary>
public static class AppCastReader
{
    public static readonly XNamespace SparkleNamespace = "http://www.andymatuschak.org/xml-namespaces/sparkle";

    /// <summary>
    /// Every item that names a version, from <c>enclosure/@sparkle:version</c> or a
    /// <c>sparkle:version</c> child. Throws on malformed XML.
    /// </summary>
    public static List<AppCastItem> Parse(string xml)
    {
        var items = new List<AppCastItem>();
        foreach (var element in XDocument.Parse(xml).Descendants("item"))
        {
            var enclosure = element.Element("enclosure");
            var version = (string?)enclosure?.Attribute(SparkleNamespace + "version")
                          ?? (string?)element.Element(SparkleNamespace + "version");
            if (string.IsNullOrWhiteSpace(version))
                continue;
            items.Add(new AppCastItem
            {
                Title = (string?)element.Element("title"),
                Version = version.Trim(),
                DownloadLink = (string?)enclosure?.Attribute("url"),
            });
        }
        return items;
    }

    /// <summary>The item with the highest version, or null if none has a readable version.</summary>
    public static AppCastItem? Newest(IEnumerable<AppCastItem> items) => items
        .Select(item => (item, version: ParseVersion(item.Version)))
        .Where(x => x.version is not null)
        .OrderByDescending(x => x.version)
        .Select(x => x.item)
        .FirstOrDefault();

    /// <summary>
    /// Reads "1.2", "1.2.3", "v1.2.3.4" (a suffix after '-' or '+' is ignored); missing parts count
    /// as 0 so that "1.2" equals "1.2.0.0".
    /// </summary>
    public static Version? ParseVersion(string? text)
    {
        if (string.IsNullOrWhiteSpace(text))
            return null;
        text = text.Trim().TrimStart('v', 'V');
        var cut = text.IndexOfAny(['-', '+', ' ']);
        if (cut >= 0)
            text = text[..cut];
        if (!Version.TryParse(text, out var v))
            return null;
        return new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
    }
}
