using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.Sockets;

namespace ObneRix.Tests;

/// <summary>
/// One stand-in program of stubs/ started for the tests on a free local port; its console lines are
/// kept so a test can read what it printed (the delete code, for example).
/// </summary>
internal sealed class StandIn
{
    private readonly Process _process;
    private readonly ConcurrentQueue<string> _output = new();

    public int Port { get; }
    public string Url => $"http://127.0.0.1:{Port}";

    public StandIn(string project, params string[] arguments)
    {
        Port = LocalHttpServer.FreePort();
        var dll = Path.Combine(RepositoryRoot(), "stubs", project, "bin", Configuration(), "net10.0", project + ".dll");
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(dll);
        foreach (var argument in arguments.Select(a => a.Replace("{port}", Port.ToString())))
            start.ArgumentList.Add(argument);
        _process = Process.Start(start)!;
        _process.OutputDataReceived += (_, e) => { if (e.Data != null) _output.Enqueue(e.Data); };
        _process.ErrorDataReceived += (_, e) => { if (e.Data != null) _output.Enqueue(e.Data); };
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();
        AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { _process.Kill(true); } catch { } };
    }

    /// <summary>
    /// Waits until the stand-in accepts connections on its port.
    /// </summary>
    public StandIn WaitForPort()
    {
        var deadline = DateTime.UtcNow.AddSeconds(30);
        while (DateTime.UtcNow < deadline)
        {
            try
            {
                using var client = new TcpClient();
                client.Connect("127.0.0.1", Port);
                return this;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        throw new TimeoutException($"stand-in did not listen on {Port}: {string.Join('\n', _output)}");
    }

    /// <summary>
    /// The last console line that starts with the prefix, waiting for it up to ten seconds.
    /// </summary>
    public async Task<string> WaitForLine(string prefix)
    {
        for (var i = 0; i < 100; i++)
        {
            var line = _output.LastOrDefault(l => l.StartsWith(prefix));
            if (line != null)
                return line;
            await Task.Delay(100);
        }
        throw new TimeoutException($"no line starting with '{prefix}'");
    }

    private static string Configuration() => new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent!.Name;

    private static string RepositoryRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "ObneRix.sln")))
            dir = dir.Parent!;
        return dir.FullName;
    }
}
