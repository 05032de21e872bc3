/*
 * Controls Windows services. Install and uninstall launch sc.exe through the elevation prompt,
 * while start, stop and status use ServiceController in-process and need the current process to
 * already be administrator. Each public method checks the platform first and returns false or -1
 * off Windows. UninstallService relies on GetServiceStatus to refuse while the service is not
 * stopped. StopService rethrows its errors, while the other methods log them and return false or
 * -1.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ServiceProcess;
using Serilog;

namespace ObneRix.Business.Utils;

public class ServiceUtils
{
    private static bool IsWindowsPlatform()
    {
        try
        {
            return RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Any failure to read the current identity counts as not being administrator.
    /// </summary>
    private static bool IsAdministrator()
    {
        try
        {
            using var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// The name is placed unquoted into the sc.exe command line, where whitespace would split it
    /// into extra arguments and a quote would change the quoting. For example, "My Svc" is
    /// rejected, as are null and empty names.
    /// </summary>
    private static bool IsSafeServiceName(string serviceName)
    {
        return !string.IsNullOrEmpty(serviceName) &&
               !serviceName.Any(c => char.IsWhiteSpace(c) || c == '"');
    }

    public static async Task<bool> InstallService(string serviceName, string executePath)
    {
        if (!IsWindowsPlatform())
        {
            Log.Warning("Service installation is only supported on Windows");
            return false;
        }

        // A relative executePath resolves against the application directory; an absolute one is
        // returned by Path.Combine unchanged.
        var execPath = Path.Combine(AppContext.BaseDirectory, executePath);
        if (!File.Exists(execPath))
        {
            Log.Error("Service executable not found: {Path}", execPath);
            return false;
        }

        if (!IsSafeServiceName(serviceName))
        {
            Log.Error("Invalid service name: {ServiceName}", serviceName);
            return false;
        }

        Log.Information("Installing service: {ServiceName}", serviceName);
        // sc.exe expects a space after each "option=" token, hence "binPath= " and "start= auto".
        // The path is quoted so a path with spaces stays one value.
        var servicePath = $"binPath= \"{execPath}\"";
        var startType = "start= auto";

        var arguments = $" create {serviceName} {servicePath} {startType}";
        // Verb "runas" takes effect only with UseShellExecute true, which shows the elevation
        // prompt; no output is captured. The method does not wait for sc.exe to exit, so true
        // means only that the process was launched.
        using var scProcess = new Process
        {
            StartInfo = new ProcessStartInfo
            {
                FileName = "sc.exe",
                Arguments = arguments,
                UseShellExecute = true,
                RedirectStandardOutput = false,
                RedirectStandardError = false,
                CreateNoWindow = true,
                StandardOutputEncoding = null,
                StandardErrorEncoding = null,
                Verb = "runas"
            }
        };

        try
        {
            // Declining the elevation prompt makes Start throw, which is logged below and returns
            // false.
            scProcess.Start();
            Log.Information("Service installed: {ServiceName}", serviceName);

            return true;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Failed to install service: {ServiceName}", serviceName);
            return false;
        }
    }

    public static async Task<bool> UninstallService(string serviceName)
    {
        if (!IsWindowsPlatform())
        {
            Log.Warning("Service uninstallation is only supported on Windows");
            return false;
        }

        // Values follow ServiceControllerStatus, where Stopped is 1, so running, pending or paused
        // states block removal. The -1 result (not found, not administrator, or an error) lets it
        // continue.
        var svcStatus = GetServiceStatus(serviceName);
        if (svcStatus > 1)
        {
            Log.Warning("Service is running, stop it first: {ServiceName}", serviceName);
            return false;
        }

        if (!IsSafeServiceName(serviceName))
        {
            Log.Error("Invalid service name: {ServiceName}", serviceName);
            return false;
        }

        var arguments = $" delete {serviceName}";
        using var scProcess = new Process
        {
            StartInfo = new ProcessStartInfo
            {
                FileName = "sc.exe",
                Arguments = arguments,
                UseShellExecute = true,
                RedirectStandardOutput = false,
                RedirectStandardError = false,
                CreateNoWindow = true,
                StandardOutputEncoding = null,
                StandardErrorEncoding = null,
                Verb = "runas"
            }
        };

        try
        {
            scProcess.Start();
            Log.Information("Service uninstalled: {ServiceName}", serviceName);
            return true;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Failed to uninstall service: {ServiceName}", serviceName);
            return false;
        }
    }

    public static async Task<bool> StartService(string serviceName)
    {
        try
        {
            if (!IsWindowsPlatform())
            {
                Log.Warning("Service start is only supported on Windows");
                return false;
            }

            if (!IsAdministrator())
            {
                Log.Warning("Administrator privileges required to start service");
                return false;
            }

            using var service = new ServiceController(serviceName);
            // Only a Stopped service is started; Paused, StartPending or any other state falls
            // through to the debug log and returns false.
            if (service.Status == ServiceControllerStatus.Stopped)
            {
                try
                {
                    service.Start();
                    // After 30 seconds WaitForStatus throws a TimeoutException rather than
                    // InvalidOperationException, so that case reaches the outer catch and returns
                    // false.
                    service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                    Log.Information("Service started: {ServiceName}", serviceName);
                    return true;
                }
                catch (InvalidOperationException ieEx)
                {
                    Log.Error(ieEx, "Failed to start service: {ServiceName}", serviceName);
                    // The rethrow lands in the outer catch, which logs again and returns false, so
                    // StartService never throws to its caller.
                    throw;
                }
            }

            Log.Debug("Service already running: {ServiceName} ({Status})", serviceName, service.Status);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error starting service: {ServiceName}", serviceName);
        }

        return false;
    }

    public static async Task<bool> StopService(string serviceName)
    {
        try
        {
            if (!IsWindowsPlatform())
            {
                Log.Warning("Service stop is only supported on Windows");
                return false;
            }

            if (!IsAdministrator())
            {
                Log.Warning("Administrator privileges required to stop service");
                return false;
            }

            using var service = new ServiceController(serviceName);
            // A StartPending service also gets a stop request; any other state returns false.
            if (service.Status == ServiceControllerStatus.Running ||
                service.Status == ServiceControllerStatus.StartPending)
            {
                try
                {
                    service.Stop();
                    // With no timeout, this blocks until the service reports Stopped.
                    service.WaitForStatus(ServiceControllerStatus.Stopped);
                    Log.Information("Service stopped: {ServiceName}", serviceName);
                    return true;
                }
                catch (InvalidOperationException ieEx)
                {
                    Log.Error(ieEx, "Failed to stop service: {ServiceName}", serviceName);
                    throw;
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error stopping service: {ServiceName}", serviceName);
            // Unlike StartService, errors propagate to the caller after logging, including the
            // InvalidOperationException for an unknown service.
            throw;
        }

        return false;
    }

    /// <summary>
    /// Returns the numeric ServiceControllerStatus (for example 1 Stopped, 4 Running, 7 Paused), or
    /// -1 when not on Windows, not administrator, or on any error.
    /// </summary>
    public static int GetServiceStatus(string serviceName)
    {
        try
        {
            if (!IsWindowsPlatform())
                return -1;

            if (!IsAdministrator())
                return -1;

            // The constructor does not check that the service exists; reading Status throws for an
            // unknown name, which lands in the catch.
            using var service = new ServiceController(serviceName);
            return (int)service.Status;
        }
        catch (Exception)
        {
            Log.Debug("Service not found: {ServiceName}", serviceName);
            return -1;
        }
    }
}
