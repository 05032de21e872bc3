/*
 * Starts the desktop app so that it runs elevated and only once. The entry point first hooks
 * assembly resolution, then relaunches itself through the shell with the "runas" verb when not an
 * administrator. Next it looks for another process with a matching name. If one exists, it
 * forwards the arguments to that process's main window, sends "ACTIVATE" over a named pipe and
 * exits. Only when no other instance is found does it build and run the Avalonia app.
 */
using Avalonia;
using Avalonia.ReactiveUI;
using System;
using System.Diagnostics;
using H.Pipes;
using System.IO;
using System.Security.Principal;
using ObneRix.Desktop;
using ObneRix.Desktop.Services;
using Avalonia.Controls.ApplicationLifetimes;
using System.Runtime.InteropServices;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace ObneRix.Desktop;

internal sealed class Program
{
    private static readonly IntPtr HWND_TOP = new IntPtr(0);

    [DllImport("user32.dll")]
    private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

    private static bool IsAdministrator()
    {
        // Off Windows there is no Windows identity; a privileged process counts as elevated.
        if (!OperatingSystem.IsWindows())
            return Environment.IsPrivilegedProcess;
        try
        {
            using var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
        catch
        {
            // Any failure reading the identity counts as not elevated, so MainAsync will try to
            // relaunch.
            return false;
        }
    }

    // Initialization code. Don't use any Avalonia, third-party APIs or any
    // SynchronizationContext-reliant code before AppMain is called: things aren't initialized
    // yet and stuff might break.
    // The entry point stays synchronous: [STAThread] has no effect on an async Main, and the UI
    // thread needs STA for the clipboard and drag and drop.
    [STAThread]
    public static void Main(string[] args) => MainAsync(args).GetAwaiter().GetResult();

    private static async Task MainAsync(string[] args)
    {
        // 添加程序集解析事件处理程序，以解决版本冲突
        AppDomain.CurrentDomain.AssemblyResolve += (sender, resolveArgs) =>
        {
            // Keeps only the simple name, so a request like "System.Collections, Version=..."
            // matches on "System.Collections" whatever its version, culture or token.
            var requestedName = new AssemblyName(resolveArgs.Name).Name;
            
            // 尝试处理系统集合程序集的版本冲突
            if (requestedName == "System.Collections")
            {
                // 检查是否已经加载了任何版本的System.Collections
                var existingAssembly = AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(a => a.GetName().Name == "System.Collections");
                
                // Returns whatever version is already loaded, even if it differs from the
                // requested version.
                if (existingAssembly != null)
                {
                    return existingAssembly;
                }
            }
            
            // 尝试加载请求的程序集
            var assembly = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(a => a.GetName().Name == requestedName);
            
            // The same rule for every other assembly: any loaded one with the same simple name
            // wins.
            if (assembly != null)
            {
                return assembly;
            }
            
            // 如果程序集未找到，尝试从应用程序目录加载
            var assemblyPath = Path.Combine(AppContext.BaseDirectory, requestedName + ".dll");
            // Last resort is BaseDirectory plus the simple name plus ".dll".
            if (File.Exists(assemblyPath))
            {
                return Assembly.LoadFrom(assemblyPath);
            }
            
            // Returning null lets the runtime report its normal load failure.
            return null;
        };
        
        // 检查是否以管理员权限运行
        if (!IsAdministrator())
        {
            // 如果不是管理员权限，尝试以管理员权限重新启动
            var processInfo = new ProcessStartInfo
            {
                FileName = Process.GetCurrentProcess().MainModule?.FileName ?? Environment.ProcessPath,
                UseShellExecute = true,
                Verb = "runas"
            };
            // ArgumentList passes each argument separately, so the elevated copy receives the same
            // args.
            foreach (var arg in args)
                processInfo.ArgumentList.Add(arg);
            
            try
            {
                Process.Start(processInfo);
                // The unelevated copy quits once the elevated one is launched; if the launch
                // throws, for example because the prompt is declined, it exits with code 1
                // instead.
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"无法以管理员权限启动: {ex.Message}");
                Environment.Exit(1);
            }
        }
        var proc = Process.GetCurrentProcess();
		// Tries three names in turn: without ".vshost", as is, and with ".vshost" appended. The
		// own Id is excluded each time, and the first match wins.
		var existingProcess = Process.GetProcessesByName(proc.ProcessName.Replace(".vshost", ""))
            .FirstOrDefault(x => x.Id != proc.Id) ?? Process.GetProcessesByName(proc.ProcessName).FirstOrDefault(x => x.Id != proc.Id) ?? Process.GetProcessesByName(proc.ProcessName + ".vshost").FirstOrDefault(x => x.Id != proc.Id);
        if (existingProcess != null)
        {
			try
			{

				// Arguments are joined with commas, so ["a","b"] becomes "a,b" and no arguments
				// give an empty string.
				var message = string.Join(",", args);
				// 获取主窗口句柄并发送消息
				var hwnd = existingProcess.MainWindowHandle;
				// A process with no main window has a zero handle; then only the pipe is used.
				if (hwnd != IntPtr.Zero)
				{
					WindowHandleHelper.SendMessageToExistingInstance(hwnd, message);
				}
				// The name must match the pipe the running instance listens on.
				await using var pipeClient = new PipeClient<string>("ObneRix_SingleInstance_Pipe");

                try
                {
                    // WaitAsync caps the connect at three seconds and throws TimeoutException when
                    // it runs out.
                    await pipeClient.ConnectAsync().WaitAsync(TimeSpan.FromSeconds(3));
                }
                catch (TimeoutException)
                {
                    Serilog.Log.Error("连接到已存在的实例超时（3秒）。");
                    Environment.Exit(1);
                    return;
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, "连接到已存在的实例失败。");
                    Environment.Exit(1);
                    return;
                }
                Serilog.Log.Information("Another instance is already running. Sending message: " + message);

                // 发送激活消息
                await pipeClient.WriteAsync("ACTIVATE");
                Serilog.Log.Information("Another instance is already running. Sent ACTIVATE message.");
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, $"Failed to connect to existing instance: {ex.Message}");
			}
			finally
			{
				// Exits with 0 both after a successful send and after an error caught by the outer
				// catch.
				Environment.Exit(0);
			}
		}
		// Reached only when no other instance exists; it blocks until the app's lifetime ends.
		BuildAvaloniaApp()
            .StartWithClassicDesktopLifetime(args);
    }

    // Avalonia configuration, don't remove; also used by visual designer.
    public static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .With(new Avalonia.Win32PlatformOptions
            {
                // 优先使用软件渲染，其次为GPU渲染
                RenderingMode = [
                    Avalonia.Win32RenderingMode.Software,    // 软件渲染
                    Avalonia.Win32RenderingMode.AngleEgl     // GPU渲染
                ]
            })
            .LogToTrace()
			.UseReactiveUI();
}
