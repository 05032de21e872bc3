/*
 * A two-value choice of DNS region: China or International.
 */
namespace ObneRix.Utils
{
    public enum DnsRegion
    {
        China,
        International
    }
}
