/*
 * Shows a standard MessageBox and closes it after a number of milliseconds. Each Show stores the
 * caption in a static field, starts a Windows Forms Timer and then blocks in MessageBox.Show. The
 * modal box pumps messages on the same thread, so the timer's Tick still fires. Tick finds a
 * top-level window whose title equals the stored caption, posts WM_CLOSE to it and stops the
 * timer. Calls must come from a thread with a message loop, and the box's result is discarded.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Zenrolor.Basic
{
    public class MessageBoxTimeOut  
    {
        public MessageBoxTimeOut()
        {
        }

        /// <summary>
        /// Win32 window-close message, posted to the found box to close it as if from its title
        /// bar.
        /// </summary>
        private const int WM_CLOSE = 0x0010;
        /// <summary>
        /// 消息框的标题
        /// </summary>
        private static string _caption;

        /// <summary>
        /// With a null class name, FindWindow matches top-level windows by exact title only.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// PostMessage queues the message and returns without waiting for it to be handled.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public static void Show(string text, string caption, int timeout)
        {
            // One static caption serves all calls, so a second Show before the first timer fires
            // replaces the caption that the first timer searches for.
            _caption = caption;
            // The timer starts before Show because Show blocks until the box closes; started
            // afterwards, it would only tick once the box was gone.
            StartTimer(timeout);
            System.Windows.Forms.MessageBox.Show(text, caption);
        }

        public static void Show(string text, string caption, int timeout, MessageBoxButtons buttons)
        {
            _caption = caption;
            StartTimer(timeout);
            System.Windows.Forms.MessageBox.Show(text, caption, buttons);
        }

        public static void Show(string text, string caption, int timeout, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            _caption = caption;
            StartTimer(timeout);
            System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon);
        }
        ///<summary>
        ///Displays a message box that has a message and title bar caption
        ///</summary>
        ///<param name="text">The text to display in the message box</param>
        ///<param name="caption">The text to display in the title bar of the message box</param>
        ///<param name="timeout">The time,in millisenconds,before the message box will disappear</param>
        public static void Show(IWin32Window owner, string text, string caption, int timeout)
        {
            // The owner affects only where the box is shown; it is still found by title alone.
            _caption = caption;
            StartTimer(timeout);
            System.Windows.Forms.MessageBox.Show(owner, text, caption);
        }
        ///<summary>
        ///Displays a message box that has a message,title bar caption and buttons
        ///</summary>
        ///<param name="text">The text to display in the message box</param>
        ///<param name="caption">The text to display in the title bar of the message box</param>
        ///<param name="timeout">The time,in milliseconds,before the message box will disappear</param>
        ///<param name="buttons">one of the MessageBoxButtons values that specifies which buttons to display in the message box</param>
        public static void Show(IWin32Window owner, string text, string caption, int timeout, MessageBoxButtons buttons)
        {
            _caption = caption;
            StartTimer(timeout);
            System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons);
        }
        ///<summary>
        ///Displays a message box that has a message,title bar caption,buttons and displays a Icon
        ///</summary>
        ///<param name="text">The text to display in the message box</param>
        ///<param name="caption">The text to display in the title bar of the message box</param>
        ///<param name="timeout">The time,in milliseconds,before the message box will disapper</param>
        ///<param name="buttons">one of the MessageBoxButtons values that specifies which buttons to display in the message box</param>
        ///<param name="icon">One of the MessageBoxIcon values that specifies which icon to display in the message box</param>
        public static void Show(IWin32Window owner, string text, string caption, int timeout, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            _caption = caption;
            StartTimer(timeout);
            System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons, icon);
        }

        private static void StartTimer(int interval)
        {
            // Timer here resolves to System.Windows.Forms.Timer, whose Tick runs on this thread's
            // message loop. Interval must be at least 1, so a timeout of 0 or less throws before
            // the box appears.
            Timer timer = new Timer();
            timer.Interval = interval;
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Enabled = true;
        }

        ///<summary>
        ///Timer的Tick事件,即时间到了就会call此Timer_Tick()
        ///</summary>
        ///<param name="sender"></param>
        ///<param name="e"></param>
        private static void Timer_Tick(object sender, EventArgs e)
        {
            // Disabling the timer after the first tick makes each box close at most once. When the
            // user has already closed it, nothing may match the title and nothing is posted.
            KillMessageBox();
            ((Timer)sender).Enabled = false;
        }

        private static void KillMessageBox()
        {
            // Reads the caption from the most recent Show call, not necessarily the one that
            // started this timer.
            IntPtr ptr = FindWindow(null, _caption);
            if (ptr != IntPtr.Zero)
            {
                PostMessage(ptr, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
        }
    }

}
