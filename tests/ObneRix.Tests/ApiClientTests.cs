using Avalonia.Headless.XUnit;
using System.Net;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Logging.Abstractions;
using ObneRix.Api;
using ObneRix.Network.Api;
using ObneRix.Store;

namespace ObneRix.Tests;

/// <summary>
/// On the UI thread like the screens' tests: the state store is shared with saves the screens
/// started, which finish on the UI thread.
/// </summary>
public class ApiClientTests
{
    private static ApiClient NewClient(string server)
    {
        var client = new ApiClient(NullLogger<ApiClient>.Instance, NullLoggerFactory.Instance, new RestServiceFactory());
        client.SetApiServer(server);
        return client;
    }

    [AvaloniaFact]
    public async Task Login_posts_json_to_the_login_route_and_the_token_of_the_answer_is_saved()
    {
        await AppDataStoreManager.Instance.ClearUserDataAsync();
        using var server = new LocalHttpServer(_ => (200, """{"error":{"code":0,"message":"ok"},"token":"token-from-server"}"""));
        var api = NewClient(server.Url).GetApiService();

        var response = await api.Login(new LoginRequest { Email = "me@obnerix.example", Password = "secret1" });

        Assert.True(response.IsSuccessStatusCode);
        Assert.Equal("token-from-server", response.Content!.Token);
        var request = Assert.Single(server.Requests);
        Assert.Equal(("POST", "/client/v1/login"), (request.Method, request.Path));
        var body = JsonNode.Parse(request.Body)!;
        Assert.Equal("me@obnerix.example", (string?)body["email"]);
        Assert.Equal("secret1", (string?)body["password"]);
        Assert.Equal("token-from-server", (await AppDataStoreManager.Instance.GetUserStateAsync()).Token);
    }

    [AvaloniaFact]
    public async Task A_client_error_is_returned_at_once_without_retrying()
    {
        using var server = new LocalHttpServer(_ => (400, """{"error":{"code":400,"message":"email is empty"}}"""));
        var api = NewClient(server.Url).GetApiService();

        var response = await api.ForgetPassword(new ForgetPasswordRequest { Email = "" });

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Single(server.Requests);
    }
}
