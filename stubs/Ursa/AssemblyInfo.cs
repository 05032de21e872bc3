// Stand-in for the Ursa control library (not served for Avalonia 11): only the members ObneRix uses.
using Avalonia.Metadata;

[assembly: XmlnsDefinition("https://irihi.tech/ursa", "Ursa.Controls")]
// Semi theme's "assist" namespace: LogViewerWindow declares it but sets no attached property from
// it, so it points at a namespace with no types yet; add them here (namespace Ursa.Themes.Semi) if a view starts using one.
[assembly: XmlnsDefinition("https://irihi.tech/ursa/themes/semi/assist", "Ursa.Themes.Semi")]
