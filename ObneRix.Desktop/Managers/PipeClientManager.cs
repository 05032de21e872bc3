using H.Pipes;
using Protocol;
using ReactiveUI;
using Serilog;

namespace ObneRix.Desktop.Managers;

/// <summary>
/// Client of the VPN service's pipe. Commands are written as PipeCommand messages; the service's
/// state answers are turned into the "VpnOn" and "VpnOff" messages of the message bus.
/// </summary>
public class PipeClientManager
{
    public const string ServicePipeName = "ObneRixService_Pipe";

    private static readonly Lazy<PipeClientManager> _instance = new(() => new PipeClientManager());
    public static PipeClientManager Instance => _instance.Value;

    private readonly SemaphoreSlim _connectLock = new(1, 1);
    private PipeClient<PipeCommand>? _client;

    /// <summary>
    /// Every answer of the service, after it has been turned into a bus message.
    /// </summary>
    public event EventHandler<PipeCommand>? MessageReceived;

    /// <summary>
    /// Connects when needed (waiting at most five seconds for the service) and writes the command.
    /// A broken connection is dropped and made again once.
    /// </summary>
    public async Task WriteMessageAsync(PipeCommand command)
    {
        try
        {
            var client = await GetClientAsync();
            await client.WriteAsync(command);
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ResetAsync();
            var client = await GetClientAsync();
            await client.WriteAsync(command);
        }
    }

    private async Task<PipeClient<PipeCommand>> GetClientAsync()
    {
        await _connectLock.WaitAsync();
        try
        {
            if (_client is { IsConnected: true })
                return _client;

            if (_client != null)
                await _client.DisposeAsync();
            var client = new PipeClient<PipeCommand>(ServicePipeName);
            client.MessageReceived += (_, args) => OnMessage(args.Message);
            client.Disconnected += (_, _) => MessageBus.Current.SendMessage("VpnOff");
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            await client.ConnectAsync(timeout.Token);
            _client = client;
            return client;
        }
        finally
        {
            _connectLock.Release();
        }
    }

    private async Task ResetAsync()
    {
        await _connectLock.WaitAsync();
        try
        {
            if (_client != null)
                await _client.DisposeAsync();
            _client = null;
        }
        finally
        {
            _connectLock.Release();
        }
    }

    private void OnMessage(PipeCommand? message)
    {
        if (message == null)
            return;
        Log.Information("VPN service: {Command} {Data}", message.Command, message.Data);
        if (message.Command == "State")
            MessageBus.Current.SendMessage(message.Data == "Running" ? "VpnOn" : "VpnOff");
        else if (message.Command == "Error")
            MessageBus.Current.SendMessage("VpnOff");
        MessageReceived?.Invoke(this, message);
    }
}
