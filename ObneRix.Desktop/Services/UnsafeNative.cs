/*
 * Reads the string carried by a WM_COPYDATA window message: GetMessage copies the COPYDATASTRUCT
 * at lParam and returns its lpData text, while any other message id, or a structure that fails to
 * marshal, gives null.
 */
using System;
using System.Runtime.InteropServices;

namespace ObneRix.Desktop.Services;

public static class UnsafeNative
{
    private const int  WM_COPYDATA = 0x004A;

    [StructLayout(LayoutKind.Sequential)]
    private struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;        
        /// <summary>
        /// lpData is marshalled as a null-terminated UTF-16 string, so cbData plays no part in how
        /// much text is read.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpData;
    }
    
    [DllImport("user32.dll")]
    public static extern bool SetForegroundWindow(IntPtr hWnd);
    
    
    public static string GetMessage(int message, IntPtr lParam)
    {
        switch (message)
        {
            case WM_COPYDATA:
                try
                {
                    var cds = Marshal.PtrToStructure<COPYDATASTRUCT>(lParam);
                    return String.Copy(cds.lpData);
                }
                catch { }
                break;            
        }
            
        return null;
    }    
}
