using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

namespace ObneRix.Core.Common;

/// <summary>
/// Paths, ports, version and platform helpers shared by the parts.
/// </summary>
public static class Utils
{
    /// <summary>
    /// A file in the logs folder under the application data folder; the folder is created if needed.
    /// </summary>
    public static string GetLogPath(string fileName)
    {
        var logDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ObneRix", "logs");
        Directory.CreateDirectory(logDir);
        return Path.Combine(logDir, fileName);
    }

    /// <summary>
    /// When the file is larger than maxSize, only its last keepSize bytes are kept.
    /// </summary>
    public static void TruncateLogFile(string filePath, long maxSize, long keepSize)
    {
        var info = new FileInfo(filePath);
        if (!info.Exists || info.Length <= maxSize)
            return;

        var tail = new byte[Math.Min(keepSize, info.Length)];
        using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
            stream.Seek(-tail.Length, SeekOrigin.End);
            stream.ReadExactly(tail);
        }
        File.WriteAllBytes(filePath, tail);
    }

    /// <summary>
    /// The first port from startPort upwards that can be bound on the loopback address.
    /// </summary>
    public static int GetFreePort(int startPort)
    {
        for (var port = startPort; port <= IPEndPoint.MaxPort; port++)
        {
            try
            {
                var listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                listener.Stop();
                return port;
            }
            catch (SocketException)
            {
                // taken, try the next one
            }
        }
        throw new InvalidOperationException($"No free port from {startPort}");
    }

    public static string GetVersionInfo()
    {
        var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
        return assembly.GetName().Version?.ToString(3) ?? "1.0.0";
    }

    public static bool IsWindows() => OperatingSystem.IsWindows();

    public static bool IsWindows10() => OperatingSystem.IsWindowsVersionAtLeast(10) && !IsWindows11OrHigher();

    public static bool IsWindows11OrHigher() => OperatingSystem.IsWindowsVersionAtLeast(10, 0, 22000);

    /// <summary>
    /// Opens the URL in the default browser.
    /// </summary>
    public static void OpenUrl(string url)
    {
        if (OperatingSystem.IsWindows())
            Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
        else if (OperatingSystem.IsMacOS())
            Process.Start("open", url);
        else
            Process.Start("xdg-open", url);
    }
}
