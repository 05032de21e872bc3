/*
 * Adjusts window chrome and reports the OS version using the Utils platform checks.
 * SetupWindowBorderForCompatibility finds a named Border in a window and gives it a 1-pixel border
 * on Windows 10 and none otherwise; the other two methods forward those checks or turn them into
 * text.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using ObneRix.Core.Common;
using Serilog;
using System;

namespace ObneRix.Desktop.Services;

using Utils = ObneRix.Core.Common.Utils;

/// <summary>
/// 窗口兼容性助手
/// </summary>
public static class WindowCompatibilityHelper
{
    /// <summary>
    /// 为Windows 10设置窗口边框样式
    /// </summary>
    /// <param name="window">目标窗口</param>
    /// <param name="borderControlName">边框控件名称，默认为"WindowBorder"</param>
    public static void SetupWindowBorderForCompatibility(Window window, string borderControlName = "WindowBorder")
    {
        // A null window returns before the try block, so nothing is logged.
        if (window == null) return;

        try
        {
            // FindControl resolves the name in the window's name scope, so the border must be
            // named in that window's own markup; otherwise only a debug message is written.
            var border = window.FindControl<Border>(borderControlName);
            if (border != null)
            {
                if (Utils.IsWindows10())
                {
                    // Windows 10 兼容性设置
                    border.BorderThickness = new Thickness(1);
                    // Opacity is set to 1.0 in both branches, so only the thickness differs
                    // between them.
                    border.Opacity = 1.0;
                }
                else
                {
                    // Windows 11 或其他系统使用透明边框
                    border.BorderThickness = new Thickness(0);
                    border.Opacity = 1.0;
                }
            }
            else
            {
                Log.Debug("Border control '{BorderControlName}' not found in window: {WindowType}", borderControlName, window.GetType().Name);
            }
        }
        catch (Exception ex)
        {
            // Any exception leaves the border as styled in markup and is logged as a warning, not
            // rethrown.
            Log.Warning(ex, "Failed to setup window border compatibility for window: {WindowType}, using default styling", window.GetType().Name);
        }
    }

    /// <summary>
    /// 检查当前是否为Windows 10系统
    /// </summary>
    /// <returns>如果是Windows 10返回true，否则返回false</returns>
    public static bool RequiresWindows10Compatibility()
    {
        return Utils.IsWindows10();
    }

    /// <summary>
    /// 获取Windows版本信息
    /// </summary>
    /// <returns>Windows版本字符串</returns>
    public static string GetWindowsVersionDescription()
    {
        try
        {
            // Checks run in this order, so Windows 10 is reported before the 11-or-higher test,
            // and a Windows version matching neither falls through to the generic Windows text.
            if (Utils.IsWindows10())
                return "Windows 10";
            else if (Utils.IsWindows11OrHigher())
                return "Windows 11 or higher";
            else if (Utils.IsWindows())
                return "Windows (Unknown version)";
            else
                return "Non-Windows platform";
        }
        catch
        {
            // An exception from any check gives Unknown platform instead of propagating.
            return "Unknown platform";
        }
    }
}
