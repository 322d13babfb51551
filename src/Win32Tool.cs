using System.Text;
using System.Runtime.InteropServices;

namespace Zenrolor.Basic
{
    public class Win32Tool
    {
        /// <summary>
        /// Both calls read and write INI files through the Windows API, whose return values are 32
        /// bits wide: non-zero for a successful write, and the count of characters read.
        /// </summary>
        [DllImport("kernel32")]
        public static extern int WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);
    }
}
