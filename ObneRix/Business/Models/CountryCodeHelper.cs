namespace ObneRix.Business.Models;

/// <summary>
/// Reads the country and region of a proxy node from its tag, which starts with the country's
/// flag emoji, e.g. "🇯🇵 Tokyo 01".
/// </summary>
public static class CountryCodeHelper
{
    private const int RegionalIndicatorA = 0x1F1E6;

    private static readonly Dictionary<string, string> RegionOfCountry = new()
    {
        ["CN"] = "Asia", ["HK"] = "Asia", ["TW"] = "Asia", ["JP"] = "Asia", ["KR"] = "Asia", ["SG"] = "Asia",
        ["IN"] = "Asia", ["TH"] = "Asia", ["VN"] = "Asia", ["MY"] = "Asia", ["ID"] = "Asia", ["PH"] = "Asia",
        ["AE"] = "Asia", ["TR"] = "Asia", ["IL"] = "Asia",
        ["GB"] = "Europe", ["DE"] = "Europe", ["FR"] = "Europe", ["NL"] = "Europe", ["IT"] = "Europe",
        ["ES"] = "Europe", ["SE"] = "Europe", ["CH"] = "Europe", ["PL"] = "Europe", ["RU"] = "Europe",
        ["FI"] = "Europe", ["NO"] = "Europe", ["IE"] = "Europe", ["AT"] = "Europe", ["UA"] = "Europe",
        ["US"] = "NorthAmerica", ["CA"] = "NorthAmerica", ["MX"] = "NorthAmerica",
        ["BR"] = "SouthAmerica", ["AR"] = "SouthAmerica", ["CL"] = "SouthAmerica", ["CO"] = "SouthAmerica",
        ["AU"] = "Oceania", ["NZ"] = "Oceania",
        ["ZA"] = "Africa", ["EG"] = "Africa", ["NG"] = "Africa", ["KE"] = "Africa",
    };

    /// <summary>
    /// The two-letter code of the flag at the start of the tag, upper case; empty when there is none.
    /// </summary>
    public static string ExtractCountryCode(string? nodeName)
    {
        if (string.IsNullOrEmpty(nodeName))
            return string.Empty;
        var letters = new List<char>();
        var text = nodeName.TrimStart();
        for (var i = 0; i < text.Length && letters.Count < 2; i += char.IsSurrogatePair(text, i) ? 2 : 1)
        {
            var codePoint = char.ConvertToUtf32(text, i);
            if (codePoint < RegionalIndicatorA || codePoint > RegionalIndicatorA + 25)
                break;
            letters.Add((char)('A' + codePoint - RegionalIndicatorA));
        }
        return letters.Count == 2 ? new string(letters.ToArray()) : string.Empty;
    }

    /// <summary>
    /// The tag without its leading flag and emoji, e.g. "Tokyo 01".
    /// </summary>
    public static string CleanNodeName(string? nodeName)
    {
        if (string.IsNullOrEmpty(nodeName))
            return string.Empty;
        var start = 0;
        while (start < nodeName.Length && !char.IsLetterOrDigit(nodeName, start))
            start += char.IsSurrogatePair(nodeName, start) ? 2 : 1;
        return nodeName[start..].Trim();
    }

    /// <summary>
    /// True for the automatic-selection group rather than a single node.
    /// </summary>
    public static bool IsAutoSelectNode(string? nodeName)
    {
        return !string.IsNullOrEmpty(nodeName)
               && (nodeName.Contains("Auto", StringComparison.OrdinalIgnoreCase) || nodeName.Contains("自动"));
    }

    /// <summary>
    /// The region key of a country (Asia, Europe, NorthAmerica, SouthAmerica, Oceania, Africa), or
    /// Other; IxtalioUI names the regions as Region_{key}.
    /// </summary>
    public static string GetRegion(string? countryCode)
    {
        return countryCode != null && RegionOfCountry.TryGetValue(countryCode.ToUpperInvariant(), out var region)
            ? region
            : "Other";
    }
}
