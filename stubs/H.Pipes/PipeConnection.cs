// Stand-in for H.Pipes (not served for this setup): only the members ObneRix uses.
using System.IO.Pipes;
using System.Text;
using System.Text.Json;

namespace H.Pipes;

/// <summary>
/// One connected pipe stream. Messages are JSON (System.Text.Json), one message per line in UTF-8;
/// JSON text never holds a raw line break, so a line is always a whole message.
/// </summary>
public sealed class PipeConnection<T> : IAsyncDisposable
{
    private static readonly UTF8Encoding Utf8 = new(encoderShouldEmitUTF8Identifier: false);
    private readonly PipeStream _stream;
    private readonly StreamWriter _writer;
    private readonly SemaphoreSlim _writeLock = new(1, 1);
    private readonly CancellationTokenSource _cts = new();
    private Task? _readLoop;
    private int _disconnected;
    private int _disposed;

    internal PipeConnection(string pipeName, PipeStream stream)
    {
        PipeName = pipeName;
        _stream = stream;
        _writer = new StreamWriter(stream, Utf8, leaveOpen: true) { AutoFlush = false, NewLine = "\n" };
    }

    /// <summary>The name of the pipe this connection runs on.</summary>
    public string PipeName { get; }

    /// <summary>True until the other side closes the pipe or this connection is disposed.</summary>
    public bool IsConnected => Volatile.Read(ref _disconnected) == 0 && _stream.IsConnected;

    internal event EventHandler<Args.ConnectionMessageEventArgs<T>>? MessageReceived;
    internal event EventHandler<Args.ConnectionEventArgs<T>>? Disconnected;
    internal event EventHandler<Args.ExceptionEventArgs>? ExceptionOccurred;

    internal void StartReading() => _readLoop = Task.Run(ReadLoopAsync);

    internal async Task WriteAsync(T value, CancellationToken cancellationToken)
    {
        var line = JsonSerializer.Serialize(value);
        await _writeLock.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            await _writer.WriteLineAsync(line.AsMemory(), cancellationToken).ConfigureAwait(false);
            await _writer.FlushAsync(cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            _writeLock.Release();
        }
    }

    private async Task ReadLoopAsync()
    {
        try
        {
            using var reader = new StreamReader(_stream, Utf8, detectEncodingFromByteOrderMarks: false, leaveOpen: true);
            while (!_cts.IsCancellationRequested)
            {
                var line = await reader.ReadLineAsync(_cts.Token).ConfigureAwait(false);
                if (line is null)
                    break; // the other side closed the pipe
                if (line.Length == 0)
                    continue;

                T? message;
                try
                {
                    message = JsonSerializer.Deserialize<T>(line);
                }
                catch (JsonException ex)
                {
                    ExceptionOccurred?.Invoke(this, new Args.ExceptionEventArgs(ex));
                    continue;
                }

                try
                {
                    MessageReceived?.Invoke(this, new Args.ConnectionMessageEventArgs<T>(this, message));
                }
                catch (Exception ex)
                {
                    ExceptionOccurred?.Invoke(this, new Args.ExceptionEventArgs(ex));
                }
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex) when (ex is IOException or ObjectDisposedException)
        {
            // A broken pipe ends the connection like a normal close.
        }
        catch (Exception ex)
        {
            ExceptionOccurred?.Invoke(this, new Args.ExceptionEventArgs(ex));
        }

        RaiseDisconnected();
    }

    private void RaiseDisconnected()
    {
        if (Interlocked.Exchange(ref _disconnected, 1) != 0)
            return;
        try
        {
            Disconnected?.Invoke(this, new Args.ConnectionEventArgs<T>(this));
        }
        catch (Exception ex)
        {
            ExceptionOccurred?.Invoke(this, new Args.ExceptionEventArgs(ex));
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (Interlocked.Exchange(ref _disposed, 1) != 0)
            return;
        _cts.Cancel();
        try
        {
            await _stream.DisposeAsync().ConfigureAwait(false);
        }
        catch (Exception)
        {
            // Disposing a broken pipe may throw; there is nothing left to release.
        }
        if (_readLoop is not null)
            await _readLoop.ConfigureAwait(false);
        RaiseDisconnected();
    }
}
