/*
 * Sets the Windows clock to a given local date and time through the native SetLocalTime call. It
 * fills a SYSTEMTIME-shaped struct either from a DateTime or from a string parsed with
 * Convert.ToDateTime, and passes it by reference to the native function, which reads its eight
 * 16-bit fields in declaration order.
 */
using System;
using System.Runtime.InteropServices;
using ICSharpCode.Core;

namespace Zenrolor.Basic
{
    public class LocalTime
    {
        /// <summary>
        /// Field order and ushort width mirror the Win32 SYSTEMTIME layout of eight 16-bit words,
        /// so reordering or retyping a field shifts every value the native call sees.
        /// </summary>
        struct SystemTime
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        /// <summary>
        /// 设置系统时间，参数为UTC时间
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        [DllImport("Kernel32.dll")]
        private static extern bool SetSystemTime(ref SystemTime time);

        /// <summary>
        /// 设置当前时区的时间
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        [DllImport("Kernel32.dll")]
        private static extern bool SetLocalTime(ref SystemTime time);

        [DllImport("Kernel32.dll")]
        private static extern void GetSystemTime(ref SystemTime time);
        [DllImport("Kernel32.dll")]
        private static extern void GetLocalTime(ref SystemTime time);

        /// <summary>
        /// 设置计算机当前日期和时间
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>true:设置成功   false:设置失败</returns>
        public bool Set(DateTime dt)
        {
            // The Kind of dt is not checked: its calendar parts are copied as they are and taken
            // as local wall-clock time, so a UTC DateTime of 08:00 sets the clock to 08:00 local.
            SystemTime time = new SystemTime();

            time.wYear = (ushort)(dt.Year);
            time.wMonth = (ushort)dt.Month;
            time.wDayOfWeek = (ushort)dt.DayOfWeek;
            time.wDay = (ushort)dt.Day;
            time.wHour = (ushort)dt.Hour;
            time.wMinute = (ushort)dt.Minute;
            time.wSecond = (ushort)dt.Second;
            time.wMilliseconds = (ushort)dt.Millisecond;

            // Returns the native result as is; false means Windows refused the change, for example
            // when the process lacks the right to alter the system time.
            return SetLocalTime(ref time);
        }

        public static bool SetLocalTimeByStr(string timestr)
        {
            bool b = false;
            SystemTime st = new SystemTime();

            try
            {
                // Parsing follows the current culture, and text that does not parse throws, is
                // logged below and leaves the result false; milliseconds and day of week stay
                // zero.
                DateTime setTime = Convert.ToDateTime(timestr);
                st.wYear = Convert.ToUInt16(setTime.Year);
                st.wMonth = Convert.ToUInt16(setTime.Month);
                st.wDay = Convert.ToUInt16(setTime.Day);
                st.wHour = Convert.ToUInt16(setTime.Hour);
                st.wMinute = Convert.ToUInt16(setTime.Minute);
                st.wSecond = Convert.ToUInt16(setTime.Second);

                b = SetLocalTime(ref st);
            }
            catch (Exception ex)
            {
                LoggingService.Error("SetSystemDateTime函数执行异常:" + ex.Message);
            }

            return b;
        }
    }

   
}
