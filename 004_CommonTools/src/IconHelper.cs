/*
 * Declares Win32 calls for file icons, a file's associated program and the foreground window, plus
 * the flags and the SHFILEINFO record that SHGetFileInfo fills in.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CommonTools
{
    public class IconHelper
    {
        /// <summary>
        /// With SHGFI_ICON in uFlags, hIcon in psfi receives an icon handle that must be released
        /// with DestroyIcon.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool DestroyIcon(IntPtr handle);

        [DllImport("shell32.dll", EntryPoint = "FindExecutable")]
        public static extern long FindExecutableA(string lpFile, string lpDirectory, StringBuilder lpResult);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// OR SHGFI_ICON with a size flag: SHGFI_ICON | SHGFI_SMALLICON gives 0x101, and since
        /// SHGFI_LARGEICON is 0, SHGFI_ICON alone already means large.
        /// </summary>
        public const uint SHGFI_ICON = 0x100;
        public const uint SHGFI_LARGEICON = 0x0;
        public const uint SHGFI_SMALLICON = 0x1;
    }

    /// <summary>The file information SHGetFileInfo fills in.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }
}
