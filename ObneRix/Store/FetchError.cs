/*
 * Classifies why a fetch failed, with None meaning no error.
 */
namespace ObneRix.Store
{
    public enum FetchError
    {
        None = 0,
        Network = 1,
        Server = 2,
        InvalidData = 3

    }
}
