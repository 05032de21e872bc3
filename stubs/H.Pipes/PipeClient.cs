// Stand-in for H.Pipes (not served for this setup): only the members ObneRix uses.
using System.IO.Pipes;
using H.Pipes.Args;

namespace H.Pipes;

/// <summary>
/// A named-pipe client: connect once, write messages, and receive the server's messages through
/// MessageReceived (raised on a pipe thread). It does not reconnect by itself.
/// </summary>
public sealed class PipeClient<T>(string pipeName) : IAsyncDisposable
{
    private PipeConnection<T>? _connection;

    public string PipeName { get; } = pipeName;

    public bool IsConnected => _connection?.IsConnected == true;

    public event EventHandler<ConnectionMessageEventArgs<T>>? MessageReceived;
    public event EventHandler<ConnectionEventArgs<T>>? Disconnected;
    public event EventHandler<ExceptionEventArgs>? ExceptionOccurred;

    /// <summary>
    /// Waits until a server accepts the connection. There is no built-in time limit: bound it
    /// with the token or with WaitAsync.
    /// </summary>
    public async Task ConnectAsync(CancellationToken cancellationToken = default)
    {
        if (IsConnected)
            return;
        if (_connection is not null)
        {
            await _connection.DisposeAsync().ConfigureAwait(false);
            _connection = null;
        }

        var stream = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
        try
        {
            await stream.ConnectAsync(cancellationToken).ConfigureAwait(false);
        }
        catch
        {
            await stream.DisposeAsync().ConfigureAwait(false);
            throw;
        }

        var connection = new PipeConnection<T>(PipeName, stream);
        connection.MessageReceived += (_, e) => MessageReceived?.Invoke(this, e);
        connection.ExceptionOccurred += (_, e) => ExceptionOccurred?.Invoke(this, e);
        connection.Disconnected += (_, e) => Disconnected?.Invoke(this, e);
        _connection = connection;
        connection.StartReading();
    }

    /// <summary>Sends one message; throws if the client is not connected or the pipe is broken.</summary>
    public Task WriteAsync(T value, CancellationToken cancellationToken = default)
    {
        var connection = _connection;
        if (connection is null || !connection.IsConnected)
            throw new InvalidOperationException("The pipe client is not connected.");
        return connection.WriteAsync(value, cancellationToken);
    }

    public async ValueTask DisposeAsync()
    {
        var connection = _connection;
        _connection = null;
        if (connection is not null)
            await connection.DisposeAsync().ConfigureAwait(false);
    }
}
