// Stand-in for H.Pipes (not served for this setup): only the members ObneRix uses.
namespace H.Pipes.Args;

/// <summary>Names the connection an event is about.</summary>
public class ConnectionEventArgs<T>(PipeConnection<T> connection) : EventArgs
{
    public PipeConnection<T> Connection { get; } = connection;
}

/// <summary>A message read from a connection.</summary>
public class ConnectionMessageEventArgs<T>(PipeConnection<T> connection, T? message)
    : ConnectionEventArgs<T>(connection)
{
    public T? Message { get; } = message;
}

/// <summary>An exception caught on a pipe thread; it is reported here instead of thrown.</summary>
public class ExceptionEventArgs(Exception exception) : EventArgs
{
    public Exception Exception { get; } = exception;
}
