/*
 * Managed mirror of the Win32 SHFILEINFO structure, filled by shell file-info calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace BurnMedia
{
    public struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        /// <summary>
        /// Inline fixed-length buffers whose sizes and field order must match the native layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }
}
