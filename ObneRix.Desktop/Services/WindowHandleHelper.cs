/*
 * Wraps user32 window calls around the native handle of an Avalonia Window. Most public methods
 * first resolve the handle with GetWindowHandle and return false or an all-zero struct when none
 * is available, logging and swallowing exceptions. SendMessageToExistingInstance sends a string as
 * WM_COPYDATA to a raw handle, and the FindWindow wrappers look up top-level windows by class name
 * or title. SingleInstancePipeManager uses the show, minimize and bring-to-front helpers.
 */
using System;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Platform;
using Serilog;

namespace ObneRix.Desktop.Services;

public static class WindowHandleHelper
{
    /// <summary>
    /// These are Win32 ShowWindow nCmdShow codes and must keep these exact values, since they are
    /// passed straight to user32.
    /// </summary>
    private const int SW_HIDE = 0;
    private const int SW_SHOWMINIMIZED = 2;
    private const int SW_SHOWMAXIMIZED = 3;
    private const int SW_SHOWNOACTIVATE = 4;
    private const int SW_SHOW = 5;
    private const int SW_MINIMIZE = 6;
    private const int SW_SHOWMINNOACTIVE = 7;
    private const int SW_SHOWNA = 8;
    private const int SW_SHOWDEFAULT = 10;
    
    // 用于SetWindowPos的标志
    private const uint SWP_NOSIZE = 0x0001;
    /// <summary>
    /// Bit flags for SetWindowPos, combined with |; for example SWP_NOSIZE | SWP_NOZORDER is
    /// 0x0005, which keeps size and Z order and changes only position.
    /// </summary>
    private const uint SWP_NOMOVE = 0x0002;
    private const uint SWP_NOZORDER = 0x0004;
    private const uint SWP_NOREDRAW = 0x0008;
    private const uint SWP_NOACTIVATE = 0x0010;
    private const uint SWP_FRAMECHANGED = 0x0020;
    private const uint SWP_SHOWWINDOW = 0x0040;
    private const uint SWP_HIDEWINDOW = 0x0080;
    private const uint SWP_NOCOPYBITS = 0x0100;
    private const uint SWP_NOOWNERZORDER = 0x0200;
    private const uint SWP_NOSENDCHANGING = 0x0400;

    // Windows API 函数
    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool SetForegroundWindow(IntPtr hWnd);

    /// <summary>
    /// Raw-handle form taking one of the SW_ codes; ShowWindow(Window) below shares the name but
    /// resolves the handle first.
    /// </summary>
    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool IsIconic(IntPtr hWnd);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool IsZoomed(IntPtr hWnd);

    /// <summary>
    /// lpwndpl.length must hold the structure size before the call; GetWindowPlacement(Window) sets
    /// it.
    /// </summary>
    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

    /// <summary>
    /// Either argument may be null to match any class or any title; the result is IntPtr.Zero when
    /// no top-level window matches.
    /// </summary>
    [DllImport("user32.dll", SetLastError = true)]
    private static extern IntPtr FindWindow(string? lpClassName, string? lpWindowName);

    [DllImport("user32.dll", SetLastError = true)]
    public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

    // 结构体定义
    public struct RECT
    {
        /// <summary>
        /// Edges in pixels; GetWindowRect fills screen coordinates, while GetClientRect fills a
        /// client rectangle whose Left and Top are 0.
        /// </summary>
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    public struct POINT
    {
        public int X;
        public int Y;
    }

    public struct WINDOWPLACEMENT
    {
        /// <summary>
        /// Field order follows the Win32 layout, which matters because the struct is passed by ref
        /// to native code with the default sequential layout.
        /// </summary>
        public uint length;
        public uint flags;
        public uint showCmd;
        public POINT ptMinPosition;
        public POINT ptMaxPosition;
        public RECT rcNormalPosition;
    }

    // Windows API 常量
    public static int SW_SHOWNORMAL = 1;
    public static int SW_RESTORE = 9;
    private static uint WM_COPYDATA = 0x004A;
    
    // 复制数据结构体
    public struct COPYDATASTRUCT
    {
        /// <summary>
        /// Unlike the COPYDATASTRUCT in UnsafeNative, lpData is a raw pointer here, so the sender
        /// controls the bytes and their encoding, and cbData is a byte count.
        /// </summary>
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }


    /// <summary>
    /// 获取窗口句柄
    /// </summary>
    public static IntPtr GetWindowHandle(Window window)
    {
        try
        {
            // When the platform implementation exposes a native handle, the cast returns it;
            // otherwise the result is IntPtr.Zero, which the wrappers below treat as nothing to
            // do. A null window throws here, is logged and also gives IntPtr.Zero.
            var handleWrapper = window.PlatformImpl as IPlatformHandle;
            if (handleWrapper != null)
            {
                return handleWrapper.Handle;
            }
            return IntPtr.Zero;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error getting window handle from PlatformImpl");
            return IntPtr.Zero;
        }
    }
    
    // 向现有实例发送消息
    public static void SendMessageToExistingInstance(IntPtr hwnd, string message)
    {
        // A zero handle sends nothing and raises no error.
        if (hwnd != IntPtr.Zero)
        {
            // Sent as UTF-8 bytes with no terminating zero, and cbData carries the byte count, so
            // "SHOW" gives 4.
            byte[] byteMessage = System.Text.Encoding.UTF8.GetBytes(message);
            // Pinned so the address stored in lpData stays valid while the receiving window reads
            // the bytes.
            GCHandle handle = GCHandle.Alloc(byteMessage, GCHandleType.Pinned);
            try
            {
                var cds = new COPYDATASTRUCT
                {
                    dwData = IntPtr.Zero,
                    cbData = byteMessage.Length,
                    lpData = handle.AddrOfPinnedObject()
                };
                // The structure itself is copied into unmanaged memory because lParam must be a
                // native pointer to it.
                var ptrDs = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(COPYDATASTRUCT)));
                try
                {
                    Marshal.StructureToPtr(cds, ptrDs, false);
                    // SendMessage blocks until the target window has handled the message, which is
                    // why both buffers can be released right after it returns.
                    SendMessage(hwnd, WM_COPYDATA, IntPtr.Zero, ptrDs);
                }
                finally
                {
                    // The unmanaged structure is freed here and the pin released in the outer
                    // finally, so both are released even if marshalling throws.
                    Marshal.FreeHGlobal(ptrDs);
                }
            }
            finally
            {
                handle.Free();
            }
        }
    }

    /// <summary>
    /// 通过类名查找窗口
    /// </summary>
    public static IntPtr FindWindowByClassName(string? className)
    {
        try
        {
            return FindWindow(className, null);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error finding window by class name: {ClassName}", className);
            return IntPtr.Zero;
        }
    }

    /// <summary>
    /// 通过窗口标题查找窗口
    /// </summary>
    public static IntPtr FindWindowByTitle(string? title)
    {
        try
        {
            return FindWindow(null, title);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error finding window by title: {Title}", title);
            return IntPtr.Zero;
        }
    }

    /// <summary>
    /// 将窗口置顶显示
    /// </summary>
    public static bool BringWindowToFront(Window window)
    {
        try
        {
            var handle = GetWindowHandle(window);
            if (handle != IntPtr.Zero)
            {
                // SW_RESTORE brings a minimized or maximized window back to its normal size first;
                // the result reflects only SetForegroundWindow, which Windows may refuse when this
                // process is not allowed to take the foreground.
                ShowWindow(handle, SW_RESTORE);
                return SetForegroundWindow(handle);
            }
            return false;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error bringing window to front");
            return false;
        }
    }

    /// <summary>
    /// 最小化窗口
    /// </summary>
    public static bool MinimizeWindow(Window window)
    {
        try
        {
            var handle = GetWindowHandle(window);
            if (handle != IntPtr.Zero)
            {
                // ShowWindow's return value says whether the window was visible before the call,
                // not whether minimizing worked.
                return ShowWindow(handle, SW_MINIMIZE);
            }
            return false;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error minimizing window");
            return false;
        }
    }

    /// <summary>
    /// 最大化窗口
    /// </summary>
    public static bool MaximizeWindow(Window window)
    {
        try
        {
            var handle = GetWindowHandle(window);
            if (handle != IntPtr.Zero)
            {
                // As with MinimizeWindow, the bool is ShowWindow's previous-visibility result.
                return ShowWindow(handle, SW_SHOWMAXIMIZED);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error maximizing window");
        }
        return false;
    }

    /// <summary>
    /// 显示窗口
    /// </summary>
    public static bool ShowWindow(Window window)
    {
        try
        {
            var handle = GetWindowHandle(window);
            if (handle != IntPtr.Zero)
            {
                // As with MinimizeWindow, the bool is ShowWindow's previous-visibility result.
                return ShowWindow(handle, SW_SHOW);
            }
            return false;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error showing window");
            return false;
        }
    }

    /// <summary>
    /// 设置窗口位置
    /// </summary>
    public static bool SetWindowPosition(Window window, int x, int y)
    {
        try
        {
            var handle = GetWindowHandle(window);
            if (handle != IntPtr.Zero)
            {
                // SWP_NOSIZE makes Windows ignore the 0,0 size and SWP_NOZORDER the insert-after
                // handle, so only x and y change.
                return SetWindowPos(handle, IntPtr.Zero, x, y, 0, 0, SWP_NOSIZE | SWP_NOZORDER);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error setting window position");
        }
        return false;
    }

    /// <summary>
    /// 设置窗口大小
    /// </summary>
    public static bool SetWindowSize(Window window, int width, int height)
    {
        try
        {
            var handle = GetWindowHandle(window);
            if (handle != IntPtr.Zero)
            {
                // SWP_NOMOVE makes Windows ignore the 0,0 position, so only width and height of
                // the outer window change.
                return SetWindowPos(handle, IntPtr.Zero, 0, 0, width, height, SWP_NOMOVE | SWP_NOZORDER);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error setting window size");
        }
        return false;
    }

    /// <summary>
    /// 获取窗口矩形区域
    /// </summary>
    public static RECT GetWindowRect(Window window)
    {
        var rect = new RECT();
        try
        {
            var handle = GetWindowHandle(window);
            if (handle != IntPtr.Zero)
            {
                // With no handle or after an exception the all-zero RECT created above is
                // returned, so a zero rectangle can also mean no window was found.
                GetWindowRect(handle, out rect);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error getting window rectangle");
        }
        return rect;
    }


    /// <summary>
    /// 获取客户区矩形区域
    /// </summary>
    public static RECT GetClientRect(Window window)
    {
        var rect = new RECT();
        try
        {
            var handle = GetWindowHandle(window);
            if (handle != IntPtr.Zero)
            {
                // Same zero-rectangle result as GetWindowRect(Window) when no handle is available.
                GetClientRect(handle, out rect);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error getting client rectangle");
        }
        return rect;
    }

    /// <summary>
    /// 检查窗口是否最小化
    /// </summary>
    public static bool IsWindowMinimized(Window window)
    {
        try
        {
            var handle = GetWindowHandle(window);
            if (handle != IntPtr.Zero)
            {
                // IsIconic is true for a minimized window; no handle gives false, the same answer
                // as not minimized.
                return IsIconic(handle);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error checking if window is minimized");
        }
        return false;
    }

    /// <summary>
    /// 检查窗口是否最大化
    /// </summary>
    public static bool IsWindowMaximized(Window window)
    {
        try
        {
            var handle = GetWindowHandle(window);
            if (handle != IntPtr.Zero)
            {
                // IsZoomed is true for a maximized window; no handle gives false, the same answer
                // as not maximized.
                return IsZoomed(handle);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error checking if window is maximized");
        }
        return false;
    }

    /// <summary>
    /// 获取窗口状态
    /// </summary>
    public static WINDOWPLACEMENT GetWindowPlacement(Window window)
    {
        // length is filled before the call, as user32 requires; with no handle the returned struct
        // holds only that length and zeros elsewhere.
        var placement = new WINDOWPLACEMENT
        {
            length = (uint)Marshal.SizeOf(typeof(WINDOWPLACEMENT))
        };
        
        try
        {
            var handle = GetWindowHandle(window);
            if (handle != IntPtr.Zero)
            {
                GetWindowPlacement(handle, ref placement);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error getting window placement");
        }
        
        return placement;
    }
}
