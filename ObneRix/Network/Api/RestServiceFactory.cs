using Refit;
using System.Net.Http;
using System.Text.Json;

namespace ObneRix.Network.Api;

public class RestServiceFactory : IRestServiceFactory
{
    /// <summary>
    /// Each call builds a client with camelCase JSON names; properties with JsonPropertyName
    /// attributes keep the names given there.
    /// </summary>
    public T Create<T>(HttpClient httpClient) where T : class
    {
        var refitSettings = new RefitSettings
        {
            ContentSerializer = new SystemTextJsonContentSerializer(new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                WriteIndented = true
            })
        };

        return RestService.For<T>(httpClient, refitSettings);
    }
}
