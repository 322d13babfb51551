/*
 * Calls Windows API wrappers: it writes and reads an INI file through Win32Tool, sets the local
 * time from text, and shows a message box that closes itself after a timeout.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using Xunit;
using Zenrolor.Basic;

namespace Zenrolor.Basic.Tests
{
    public class WindowsApiTests
    {
        [Fact]
        public void WritesAndReadsIniFiles()
        {
            using (TempFolder folder = new TempFolder())
            {
                string file = folder.File("settings.ini");
                Assert.NotEqual(0, Win32Tool.WritePrivateProfileString("Server", "Port", "502", file));
                // Section and key names match regardless of case, so this write replaces the 502
                // written above.
                Assert.NotEqual(0, Win32Tool.WritePrivateProfileString("SERVER", "port", "503", file));
                StringBuilder value = new StringBuilder(255);
                // The return value is the number of characters copied: 3 for 503, and 4 for the
                // default none when the key is missing.
                Assert.Equal(3, Win32Tool.GetPrivateProfileString("server", "Port", "0", value, 255, file));
                Assert.Equal("503", value.ToString());
                Assert.Equal(4, Win32Tool.GetPrivateProfileString("Server", "Host", "none", value, 255, file));
                Assert.Equal("none", value.ToString());
            }
        }

        [Fact]
        public void SetsTheLocalTimeFromText()
        {
            // Only the returned flag is checked; the clock is never read back.
            Assert.True(LocalTime.SetLocalTimeByStr("2024-02-29 12:34:56"));
        }

        [Fact]
        public void MessageBoxClosesItselfAfterTheTimeout()
        {
            Exception error = null;
            Stopwatch watch = Stopwatch.StartNew();
            Thread thread = new Thread(() =>
            {
                // Exceptions are caught and stored here, because one thrown on this thread would
                // not reach xUnit as a failure of this test.
                try
                {
                    MessageBoxTimeOut.Show("text", "提示标题", 300);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            // The message box runs on a single-threaded apartment thread, as Windows Forms UI
            // requires.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The 10 second limit on Join stops the test from hanging if the box never closes, and
            // the elapsed-time check shows that it did not close early.
            Assert.True(thread.Join(10000));
            Assert.Null(error);
            Assert.True(watch.ElapsedMilliseconds >= 300);
        }
    }
}
