/*
 * Registers, removes and checks a custom URL scheme for the current Windows user under HKCU
 * Software\Classes, so that opening a hakonyan link starts the app executable with the link as its
 * argument. Each method logs and returns false on an exception instead of throwing.
 */
using Microsoft.Win32;
using Serilog;
using System;
using System.IO;


namespace ObneRix.Desktop.Services;

public class UrlProtocolRegistrar
{
    private const string PROTOCOL_NAME = "hakonyan";
    private const string APP_NAME = "ObneRix";
    private const string APP_DESCRIPTION = "ObneRix Protocol Handler";
    
    public UrlProtocolRegistrar()
    {
    }

    /// <summary>
    /// 注册URL协议
    /// </summary>
    /// <returns>是否成功</returns>
    public bool RegisterUrlProtocol()
    {
        try
        {
            // The path is fixed to ObneRix.Desktop.exe in the app folder. If the executable is
            // renamed, registration fails here on purpose, before the registry is touched.
            var appPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObneRix.Desktop.exe");
            if (!File.Exists(appPath))
            {
                Log.Error("找不到应用程序: {AppPath}", appPath);
                return false;
            }

            // 创建注册表项
            using (var key = Registry.CurrentUser.CreateSubKey($@"Software\Classes\{PROTOCOL_NAME}"))
            {
                // CreateSubKey opens the key when it already exists, so running registration again
                // overwrites the values in place.
                if (key == null)
                {
                    Log.Error("无法创建注册表项: {Protocol}", PROTOCOL_NAME);
                    return false;
                }

                // The default value names the scheme, and the empty URL Protocol value is what
                // marks the key as a URL handler to the Windows shell.
                key.SetValue("", $"URL:{APP_NAME} Protocol");
                key.SetValue("URL Protocol", "");
                key.SetValue("FriendlyTypeName", APP_DESCRIPTION);

                // 创建命令项
                using (var commandKey = key.CreateSubKey(@"shell\open\command"))
                {
                    if (commandKey == null)
                    {
                        Log.Error("无法创建命令注册表项");
                        return false;
                    }
                    
                    commandKey.SetValue("", $"\"{appPath}\" \"%1\"");
                }

                // 创建默认图标项
                using (var iconKey = key.CreateSubKey("DefaultIcon"))
                {
                    // A missing icon key does not fail registration; the ,0 suffix selects the
                    // first icon resource in the executable.
                    if (iconKey != null)
                    {
                        iconKey.SetValue("", $"\"{appPath}\",0");
                    }
                }
            }

            Log.Information("成功注册URL协议: {Protocol}", PROTOCOL_NAME);
            return true;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "注册URL协议失败");
            return false;
        }
    }

    /// <summary>
    /// 注销URL协议
    /// </summary>
    /// <returns>是否成功</returns>
    public bool UnregisterUrlProtocol()
    {
        try
        {
            // Passing false for throwOnMissingSubKey makes removing an absent scheme succeed, so
            // calling this twice returns true both times.
            Registry.CurrentUser.DeleteSubKeyTree($@"Software\Classes\{PROTOCOL_NAME}", false);
            Log.Information("成功注销URL协议: {Protocol}", PROTOCOL_NAME);
            return true;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "注销URL协议失败");
            return false;
        }
    }

    /// <summary>
    /// 检查URL协议是否已注册
    /// </summary>
    /// <returns>是否已注册</returns>
    public bool IsUrlProtocolRegistered()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey($@"Software\Classes\{PROTOCOL_NAME}");
            // Only the key's existence is checked, so a key whose command points at a moved or
            // different executable still counts as registered.
            return key != null;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "检查URL协议注册状态失败");
            return false;
        }
    }
}
