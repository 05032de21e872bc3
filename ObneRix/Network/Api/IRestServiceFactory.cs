/*
 * Turns an HttpClient into a typed REST client for interface T.
 */
using Refit;
using System.Net.Http;
using System.Text.Json;

namespace ObneRix.Network.Api
{
    public interface IRestServiceFactory
    {
        T Create<T>(HttpClient httpClient) where T : class;
    }
}
