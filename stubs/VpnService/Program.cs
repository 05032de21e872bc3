// Stand-in for the ObneRixService Windows service, which runs the proxy core and is not part of this
// repository: it serves the pipe "ObneRixService_Pipe" the desktop's PipeClientManager connects to.
// "Start" with the path of the saved profile loads it and serves the core's clash API (ProxyCore) at
// the profile's experimental.clash_api.external_controller, writing the core log to its log.output;
// "Stop" ends it. No traffic is proxied: the API lists the profile's outbounds, selects members of a
// selector and measures a node's delay by a real TCP connect to its server and port.
//
//   dotnet run --project stubs/VpnService
//
// Answers: ("State", "Running") to every client after a successful start, ("State", "Stopped") after a
// stop, ("Error", message) to the sender when a profile cannot be started; a client that connects
// is sent the current state. One line per command goes to the console. Runs until Ctrl+C or SIGTERM.
using System.Runtime.InteropServices;
using System.Threading.Channels;
using H.Pipes;
using ObneRix.Stubs.VpnService;
using Protocol;

const string PipeName = "ObneRixService_Pipe";

ProxyCore? core = null;
await using var server = new PipeServer<PipeCommand>(PipeName);

// Commands are handled one at a time, in the order they arrive.
var commands = Channel.CreateUnbounded<(PipeConnection<PipeCommand> Connection, PipeCommand Command)>();
server.MessageReceived += (_, e) =>
{
    if (e.Message is not null)
        commands.Writer.TryWrite((e.Connection, e.Message));
};
server.ClientConnected += (_, e) =>
    _ = SendAsync(new PipeCommand("State", core is null ? "Stopped" : "Running"), e.Connection);
server.ExceptionOccurred += (_, e) => Console.WriteLine($"pipe error: {e.Exception.Message}");

await server.StartAsync();
Console.WriteLine($"VPN service stand-in listening on pipe {PipeName}");
var handling = Task.Run(async () =>
{
    await foreach (var (connection, command) in commands.Reader.ReadAllAsync())
        await HandleAsync(connection, command);
});

var exit = new TaskCompletionSource();
using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, context => { context.Cancel = true; exit.TrySetResult(); });
using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; exit.TrySetResult(); });
await exit.Task;

commands.Writer.Complete();
await handling;
if (core is not null)
    await core.DisposeAsync();
Console.WriteLine("VPN service stand-in stopped");
return 0;

async Task HandleAsync(PipeConnection<PipeCommand> connection, PipeCommand command)
{
    switch (command.Command)
    {
        case "Start":
            var wasRunning = core is not null;
            if (core is not null)
            {
                await core.DisposeAsync();
                core = null;
            }
            try
            {
                core = ProxyCore.Start(command.Data);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Start {command.Data} -> Error {ex.Message}");
                await SendAsync(new PipeCommand("Error", ex.Message), connection);
                if (wasRunning)
                    await SendAsync(new PipeCommand("State", "Stopped"));
                return;
            }
            Console.WriteLine($"Start {command.Data} -> State Running (clash API on {core.Controller})");
            await SendAsync(new PipeCommand("State", "Running"));
            break;
        case "Stop":
            if (core is not null)
            {
                await core.DisposeAsync();
                core = null;
            }
            Console.WriteLine("Stop -> State Stopped");
            await SendAsync(new PipeCommand("State", "Stopped"));
            break;
        default:
            Console.WriteLine($"{command.Command} {command.Data} -> ignored (unknown command)");
            break;
    }
}

// Writes to one client, or to every connected client when none is named.
async Task SendAsync(PipeCommand message, PipeConnection<PipeCommand>? to = null)
{
    try
    {
        await server.WriteAsync(message, to is null ? null : connection => connection == to);
    }
    catch (Exception ex)
    {
        Console.WriteLine($"pipe write failed: {ex.Message}");
    }
}
