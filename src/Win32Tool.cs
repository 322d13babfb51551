using System.Text;
using System.Runtime.InteropServices;

namespace Zenrolor.Basic
{
    public class Win32Tool
    {
        /// <summary>
        /// Both calls read and write INI files through the Windows API; on Windows the return value
        /// is a 32-bit count.
        /// </summary>
        [DllImport("kernel32")]
        public static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        public static extern long GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);
    }
}
