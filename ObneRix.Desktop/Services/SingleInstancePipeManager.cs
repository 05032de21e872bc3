/*
 * Keeps the desktop app to one running process and lets a later launch steer the first one.
 * IsAnotherInstanceRunning looks for another process with the same process name, and a later
 * launch can then call TryActivateExistingInstance to send a text command over a named pipe. The
 * first instance runs StartPipeServer, whose message handler maps ACTIVATE, SHOW, MINIMIZE and
 * RESTORE onto main-window actions queued to the Avalonia UI thread. The server is held in
 * _pipeServer from StartPipeServer until StopPipeServer or DisposeAsync releases it.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using H.Pipes;
using H.Pipes.Args;
using Avalonia.Threading;
using Microsoft.Extensions.Logging;
using Avalonia.Controls;
using System.Linq;

namespace ObneRix.Desktop.Services;

public class SingleInstancePipeManager : IAsyncDisposable
{
    #region Properties
    /// <summary>
    /// Client and server both use this name, so changing it on one side alone leaves the pipe
    /// unable to connect.
    /// </summary>
    private static readonly string PipeName = "ObneRix_SingleInstance_Pipe";
    /// <summary>
    /// Compared against Process.ProcessName, which carries no .exe extension; if the executable is
    /// renamed, no other process matches and every launch looks like the first.
    /// </summary>
    private static readonly string ProcessName = "ObneRix.Desktop";
    /// <summary>
    /// Null until StartPipeServer runs and again after StopPipeServer, which is what makes a
    /// repeated stop a no-op.
    /// </summary>
    private PipeServer<string>? _pipeServer;
    private readonly ILogger<SingleInstancePipeManager> _logger;

    public SingleInstancePipeManager(ILogger<SingleInstancePipeManager> logger)
    {
        _logger = logger;
    }

    #endregion

    public bool IsAnotherInstanceRunning()
    {
        try
        {
            var currentProcess = Process.GetCurrentProcess();
            // The current process is excluded by Id, so only other processes with this name count;
            // the first match is enough.
            var runningProcess = Process.GetProcesses()
                .FirstOrDefault(x => x.ProcessName == ProcessName && x.Id != currentProcess.Id);

            if (runningProcess != null)
            {
                _logger.LogInformation("Another instance of ObneRix is already running (PID: {ProcessId})", runningProcess.Id);
                return true;
            }

            _logger.LogInformation("First instance of ObneRix started");
            return false;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error checking for existing instance");
            // If the process list cannot be read, the method reports no other instance, so the
            // caller carries on as the first instance instead of exiting.
            return false;
        }
    }

    /// <summary>
    /// Returns true once the message is written, without waiting for the receiving instance to act
    /// on it; any connection or write error returns false.
    /// </summary>
    public async Task<bool> TryActivateExistingInstance(string message = "ACTIVATE")
    {
        try
        {
            // await using disposes the client, closing the connection, as soon as control leaves
            // the try block.
            await using var client = new PipeClient<string>(PipeName);
            
            await client.ConnectAsync();
            await client.WriteAsync(message);
            
            _logger.LogInformation("Successfully sent message to existing instance: {Message}", message);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error connecting to existing instance");
            return false;
        }
    }

    public async Task StartPipeServer()
    {
        try
        {
            // All handlers are attached before StartAsync so no event can arrive without a
            // subscriber.
            _pipeServer = new PipeServer<string>(PipeName);
            _pipeServer.ExceptionOccurred += (o, args) => OnExceptionOccurred(args.Exception);
            // Runs off the UI thread, so each window action is queued through Dispatcher.UIThread;
            // the returned operations are not awaited, so the handler returns before the window
            // changes.
            _pipeServer.MessageReceived += (sender, args) =>
            {
                _logger.LogInformation("Client " + args.Connection.PipeName + " says: " + args.Message);
                try
                {
                    var message = args.Message;
                    _logger.LogInformation("Received message from client: {Message}", message);
                    
                    // 根据消息类型执行相应的操作
                    switch (message?.ToUpper())
                    {
                        // ToUpper makes matching case-insensitive, so show and SHOW act alike, and
                        // a null message switches on null and lands in default. C# ignores the
                        // order of case labels, so default placed before SHOW changes nothing.
                        case "ACTIVATE":
                            // 激活现有实例
                            Dispatcher.UIThread.InvokeAsync(ActivateCurrentWindow);
                            break;
                        default:
                            _logger.LogInformation("Unknown message: {Message}", message);
                            break;
                        case "SHOW":
                            // 显示现有窗口
                            Dispatcher.UIThread.InvokeAsync(ShowCurrentWindow);
                            break;

                        case "MINIMIZE":
                            // 最小化现有窗口
                            Dispatcher.UIThread.InvokeAsync(MinimizeCurrentWindow);
                            break;

                        case "RESTORE":
                            // 恢复现有窗口
                            Dispatcher.UIThread.InvokeAsync(RestoreCurrentWindow);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Only exceptions raised while queueing reach here; failures inside the window
                    // methods are caught and logged by those methods on the UI thread.
                    _logger.LogError(ex, "Error handling received message");
                }
            };
            _pipeServer.ClientConnected += async (o, args) =>
            {
                _logger.LogInformation($"Client {args.Connection.PipeName} is now connected!");
            };
            _pipeServer.ClientDisconnected += (o, args) =>
            {
                _logger.LogInformation($"Client {args.Connection.PipeName} disconnected");
            };
            // If StartAsync throws, _pipeServer still refers to the server created above, so
            // StopPipeServer will still dispose it.
            await _pipeServer.StartAsync();
            _logger.LogInformation("Single instance pipe server started: {PipeName}", PipeName);
        }
        catch (Exception ex)
        {
            // Start failures are logged and swallowed, so the returned task completes normally
            // whether or not the server is listening.
            _logger.LogError(ex, "Error starting pipe server");
        }
    }

    public async Task StopPipeServer()
    {
        try
        {
            if (_pipeServer != null)
            {
                await _pipeServer.DisposeAsync();
                // Cleared after disposal so a second StopPipeServer or DisposeAsync call skips
                // this block.
                _pipeServer = null;
                _logger.LogInformation("Single instance pipe server stopped");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error stopping pipe server");
        }
    }

    public async ValueTask DisposeAsync()
    {
        // Delegates to StopPipeServer, whose own try/catch keeps disposal from throwing.
        await StopPipeServer();
    }

    private void OnExceptionOccurred(Exception exception)
    {
        _logger.LogError(exception, "Error: {Error}", exception.Message);
    }

    /// <summary>
    /// 激活当前窗口
    /// </summary>
    private void ActivateCurrentWindow()
    {
        try
        {
            // The main window is looked up through the classic desktop lifetime on every call;
            // under any other lifetime the cast gives null and the warning branch runs.
            var currentWindow = (Avalonia.Application.Current?.ApplicationLifetime as Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime)?.MainWindow;
            if (currentWindow != null)
            {
                // 使用更强制的方式激活窗口
                try
                {
                    // 临时设置为最顶层，确保窗口可见
                    currentWindow.Topmost = true;
                    
                    // 恢复窗口状态
                    currentWindow.WindowState = WindowState.Normal;
                    // Topmost was set just above so the window appears over others while Show and
                    // Activate run; the finally block clears it again even if either call throws,
                    // so the window does not stay pinned on top.
                    currentWindow.Show();
                    currentWindow.Activate();
                }
                finally
                {
                    // 无论如何都要恢复非最顶层状态
                    currentWindow.Topmost = false;
                }
            }
            else
            {
                _logger.LogWarning("Main window is null, cannot activate");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error activating current window");
        }
    }

    /// <summary>
    /// 显示当前窗口
    /// </summary>
    private void ShowCurrentWindow()
    {
        try
        {
            var currentWindow = (Avalonia.Application.Current?.ApplicationLifetime as Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime)?.MainWindow;
            if (currentWindow != null)
            {
                // Avalonia's own Show and Activate run first, then BringWindowToFront restores and
                // foregrounds the native handle as a second step.
                currentWindow.WindowState = WindowState.Normal;
                currentWindow.Show();
                currentWindow.Activate();
                
                // 使用更好的窗口置顶方法
                WindowHandleHelper.BringWindowToFront(currentWindow);
                
                _logger.LogInformation("Current window shown successfully");
            }
            else
            {
                _logger.LogWarning("Main window is null, cannot show");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error showing current window");
        }
    }

    /// <summary>
    /// 最小化当前窗口
    /// </summary>
    private void MinimizeCurrentWindow()
    {
        try
        {
            var currentWindow = (Avalonia.Application.Current?.ApplicationLifetime as Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime)?.MainWindow;
            // Minimizing goes through the native handle rather than WindowState; the success
            // message below is logged whatever bool MinimizeWindow returns.
            if (currentWindow != null)
            {
                // 使用Windows API直接最小化
                WindowHandleHelper.MinimizeWindow(currentWindow);
                
                _logger.LogInformation("Current window minimized successfully");
            }
            else
            {
                _logger.LogWarning("Main window is null, cannot minimize");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error minimizing current window");
        }
    }

    /// <summary>
    /// 恢复当前窗口
    /// </summary>
    private void RestoreCurrentWindow()
    {
        try
        {
            var currentWindow = (Avalonia.Application.Current?.ApplicationLifetime as Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime)?.MainWindow;
            // Unlike ShowCurrentWindow, this leaves WindowState alone and works only through the
            // native handle: SW_SHOW here, then SW_RESTORE and SetForegroundWindow inside
            // BringWindowToFront.
            if (currentWindow != null)
            {
                // 使用Windows API恢复窗口
                WindowHandleHelper.ShowWindow(currentWindow);
                
                // 置顶显示
                WindowHandleHelper.BringWindowToFront(currentWindow);
                
                _logger.LogInformation("Current window restored successfully");
            }
            else
            {
                _logger.LogWarning("Main window is null, cannot restore");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error restoring current window");
        }
    }
}
