namespace Protocol;

/// <summary>
/// One message on the pipe between the desktop program and the VPN service: a command name and its
/// argument. The desktop sends "Start" with the profile path and "Stop"; the service answers
/// "State" with "Running" or "Stopped", or "Error" with a message.
/// </summary>
public class PipeCommand
{
    public PipeCommand()
    {
    }

    public PipeCommand(string command, string data)
    {
        Command = command;
        Data = data;
    }

    public string Command { get; set; } = string.Empty;
    public string Data { get; set; } = string.Empty;
}
