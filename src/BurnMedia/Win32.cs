using System;
using System.Runtime.InteropServices;
namespace BurnMedia
{
    /// <summary>
    /// Shell icon lookup declarations.
    /// </summary>
    class Win32
    {
        //Icon Loading
        public const uint SHGFI_ICON = 0x000000100;     // get icon
        /// <summary>
        /// Zero, so a large icon is chosen whenever SHGFI_SMALLICON is not set.
        /// </summary>
        public const uint SHGFI_LARGEICON = 0x000000000;// get large icon
        public const uint SHGFI_SMALLICON = 0x000000001;// get small icon

        [DllImport("shell32.dll")]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);
    }
}
