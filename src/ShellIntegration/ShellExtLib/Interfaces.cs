/*
 * Declares a struct with sequential layout, so its fields keep declaration order when it is
 * marshalled for native interop calls.
 */
using System;
using System.Runtime.InteropServices;

namespace ShellExtLib
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CMINVOKECOMMANDINFO
    {
        public int cbSize;
        public int fMask;
        public IntPtr hwnd;
        public int lpVerb;
        public string lpParameters;
        public string lpDirectory;
        public int nShow;
        public int dwHotKey;
        public IntPtr hIcon;
    };
}
