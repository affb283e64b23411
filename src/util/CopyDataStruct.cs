/*
 * Sequential layout keeps the Win32 COPYDATASTRUCT field order, and str marshals as a pointer to
 * an ANSI string.
 */
using System;
using System.Runtime.InteropServices;

namespace SysFrame.util
{
    /// <summary>
    /// WM_COPYDATA 消息带的 COPYDATASTRUCT，str 为对方发来的交易员代码
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CopyDataStruct
    {
        public IntPtr dwData;
        public int cbData;
        [MarshalAs(UnmanagedType.LPStr)]
        public string str;
    }
}
