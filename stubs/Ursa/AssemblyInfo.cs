// Stand-in for the Ursa control library (not served for Avalonia 11): only the members ObneRix uses.
using Avalonia.Metadata;

[assembly: XmlnsDefinition("https://irihi.tech/ursa", "Ursa.Controls")]
[assembly: XmlnsDefinition("https://irihi.tech/ursa/themes/semi", "Ursa.Themes.Semi")]
// The views declare the Semi "assist" namespace but set no attached property from it yet.
[assembly: XmlnsDefinition("https://irihi.tech/ursa/themes/semi/assist", "Ursa.Themes.Semi")]
