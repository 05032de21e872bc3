using System.Net.Mail;

namespace ObneRix.Core.Common;

public static class StringEx
{
    public static bool IsNullOrEmpty(string? value) => string.IsNullOrEmpty(value);

    /// <summary>
    /// A single address of the form local@domain.tld, without a display name.
    /// </summary>
    public static bool IsValidEmail(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return false;
        return MailAddress.TryCreate(value, out var address)
               && address.Address == value
               && address.Host.Contains('.');
    }

    /// <summary>
    /// An absolute http or https URL.
    /// </summary>
    public static bool IsValidUrl(string? value)
    {
        return Uri.TryCreate(value, UriKind.Absolute, out var uri)
               && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }
}
