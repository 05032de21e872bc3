using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace ObneRix.Desktop.Services;

public class UrlProtocolHandler
{
    private readonly ILogger<UrlProtocolHandler> _logger;
    private const string PROTOCOL_NAME = "hakonyan";
    private const string PIPE_NAME = "ObneRix_IPC_Pipe";
    private const int TIMEOUT_MS = 1000;

    // Импорт необходимых функций Windows API
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool SetForegroundWindow(IntPtr hWnd);
    
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    
    private const int SW_RESTORE = 9;

    public UrlProtocolHandler(ILogger<UrlProtocolHandler> logger)
    {
        _logger = logger;
    }

    public async Task HandleUrlAsync(string url)
    {
        try
        {
            if (!url.StartsWith($"{PROTOCOL_NAME}://"))
            {
                _logger.LogWarning("Invalid URL protocol: {Url}", url);
                return;
            }

            // Проверяем, запущен ли уже экземпляр
            using var existingProcess = GetExistingProcess();
            if (existingProcess != null)
            {
                // If the connection fails, the exception skips the window activation below.
                await SendParametersToExistingInstanceAsync(url);
                
                // Активируем окно существующего процесса
                var windowHandle = existingProcess.MainWindowHandle;
                // Restoring un-minimizes the window so that SetForegroundWindow can show it.
                ShowWindow(windowHandle, SW_RESTORE);
                SetForegroundWindow(windowHandle);
            }
            else
            {
                // Если процесс не запущен, запускаем новый
                StartNewInstance(url);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error handling URL: {Url}", url);
        }
    }

    /// <summary>
    /// Returns the first other process with this process's name, or null when this is the only one;
    /// the other process objects are disposed, and the caller disposes the one returned.
    /// </summary>
    private Process? GetExistingProcess()
    {
        using var currentProcess = Process.GetCurrentProcess();
        var processes = Process.GetProcessesByName(currentProcess.ProcessName);
        Process? existing = null;
        
        foreach (var process in processes)
        {
            // Only the first non-current match is kept: with processes 10 (current), 20 and 30, it
            // returns 20 and disposes 10 and 30.
            if (existing == null && process.Id != currentProcess.Id)
            {
                existing = process;
                continue;
            }
            process.Dispose();
        }
        
        return existing;
    }

    private async Task SendParametersToExistingInstanceAsync(string url)
    {
        try
        {
            using var pipeClient = new NamedPipeClientStream(".", PIPE_NAME, PipeDirection.Out);
            // If no server accepts within TIMEOUT_MS, this throws and the catch rethrows it.
            await pipeClient.ConnectAsync(TIMEOUT_MS);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to send parameters to existing instance");
            throw;
        }
    }

    private void StartNewInstance(string url)
    {
        try
        {
            // Relaunches the same executable; the quotes keep a URL that contains spaces as a
            // single argument.
            var startInfo = new ProcessStartInfo
            {
                FileName = System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName,
                Arguments = $"\"{url}\"",
                UseShellExecute = true
            };

            Process.Start(startInfo);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to start new instance");
            throw;
        }
    }
}
