// Stand-in for H.Pipes (not served for this setup): only the members ObneRix uses.
using System.Collections.Concurrent;
using System.IO.Pipes;
using H.Pipes.Args;

namespace H.Pipes;

/// <summary>
/// A named-pipe server that accepts any number of clients, one connection after another, and
/// raises MessageReceived for every message a client writes. Events run on pipe threads.
/// </summary>
public sealed class PipeServer<T>(string pipeName) : IAsyncDisposable
{
    private readonly ConcurrentDictionary<PipeConnection<T>, byte> _connections = new();
    private CancellationTokenSource? _cts;
    private Task? _acceptLoop;

    public string PipeName { get; } = pipeName;

    public event EventHandler<ConnectionEventArgs<T>>? ClientConnected;
    public event EventHandler<ConnectionEventArgs<T>>? ClientDisconnected;
    public event EventHandler<ConnectionMessageEventArgs<T>>? MessageReceived;
    public event EventHandler<ExceptionEventArgs>? ExceptionOccurred;

    /// <summary>
    /// Opens the pipe and returns; connections are accepted in the background until disposal.
    /// Throws if the pipe cannot be created (for example, another server owns the name).
    /// </summary>
    public Task StartAsync(CancellationToken cancellationToken = default)
    {
        if (_cts is not null)
            throw new InvalidOperationException("The server is already started.");

        var first = CreateStream();
        _cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        _acceptLoop = Task.Run(() => AcceptLoopAsync(first, _cts.Token));
        return Task.CompletedTask;
    }

    private NamedPipeServerStream CreateStream() => new(
        PipeName,
        PipeDirection.InOut,
        NamedPipeServerStream.MaxAllowedServerInstances,
        PipeTransmissionMode.Byte,
        PipeOptions.Asynchronous);

    private async Task AcceptLoopAsync(NamedPipeServerStream? stream, CancellationToken token)
    {
        while (stream is not null)
        {
            try
            {
                await stream.WaitForConnectionAsync(token).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                await stream.DisposeAsync().ConfigureAwait(false);
                if (token.IsCancellationRequested)
                    return;
                ExceptionOccurred?.Invoke(this, new ExceptionEventArgs(ex));
                stream = await NextStreamAsync(token).ConfigureAwait(false);
                continue;
            }

            Accept(stream);
            stream = await NextStreamAsync(token).ConfigureAwait(false);
        }
    }

    private void Accept(NamedPipeServerStream stream)
    {
        var connection = new PipeConnection<T>(PipeName, stream);
        connection.MessageReceived += (_, e) => MessageReceived?.Invoke(this, e);
        connection.ExceptionOccurred += (_, e) => ExceptionOccurred?.Invoke(this, e);
        connection.Disconnected += (_, e) =>
        {
            _connections.TryRemove(connection, out byte _);
            _ = connection.DisposeAsync().AsTask();
            ClientDisconnected?.Invoke(this, e);
        };
        _connections.TryAdd(connection, 0);
        try
        {
            ClientConnected?.Invoke(this, new ConnectionEventArgs<T>(connection));
        }
        catch (Exception ex)
        {
            ExceptionOccurred?.Invoke(this, new ExceptionEventArgs(ex));
        }
        connection.StartReading();
    }

    // Opens the listening stream for the next client, retrying after a failure; null once disposed.
    private async Task<NamedPipeServerStream?> NextStreamAsync(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            try
            {
                return CreateStream();
            }
            catch (Exception ex)
            {
                ExceptionOccurred?.Invoke(this, new ExceptionEventArgs(ex));
                try
                {
                    await Task.Delay(500, token).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    return null;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Sends one message to every connected client, or only to those the predicate picks; throws
    /// if a write fails.
    /// </summary>
    public Task WriteAsync(T value, Predicate<PipeConnection<T>>? predicate = null, CancellationToken cancellationToken = default) =>
        Task.WhenAll(_connections.Keys
            .Where(connection => connection.IsConnected && (predicate is null || predicate(connection)))
            .Select(connection => connection.WriteAsync(value, cancellationToken)));

    /// <summary>Stops accepting, closes every open connection and releases the pipe.</summary>
    public async ValueTask DisposeAsync()
    {
        if (_cts is null)
            return;
        _cts.Cancel();
        if (_acceptLoop is not null)
            await _acceptLoop.ConfigureAwait(false);
        foreach (var connection in _connections.Keys)
            await connection.DisposeAsync().ConfigureAwait(false);
        _connections.Clear();
        _cts.Dispose();
        _cts = null;
    }
}
