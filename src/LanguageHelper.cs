/*
 * Gives localized dialog captions and messages from ICSharpCode.Core resources and switches the
 * interface language. Strings are fetched on every read without caching, so after a culture switch
 * the next read returns the new language. SetCurrentCultureInfo changes the calling thread's UI
 * culture, saves the name under "cultureName" in PropertyService and raises LanguageChanged.
 * RefreshCultureInfo reapplies the saved name to the calling thread, defaulting to zh-CN. Other
 * threads keep their own culture.
 */
using System;
using System.Text;
using System.Globalization;
using System.Threading;
using ICSharpCode.Core;

namespace Zenrolor.Basic
{
    /// <summary>
    /// 语言帮助类
    /// </summary>
    public class LanguageHelper
    {
        /// <summary>
        /// 语言发生变更事件
        /// </summary>
        public static event EventHandler LanguageChanged;

        /// <summary>
        /// 消息提示的标题
        /// </summary>
        public static string Caption
        {
            get
            {
                // ResourceService looks the key up in the current UI culture, and
                // StringParser.Parse then expands any ${...} tags in the text.
                return StringParser.Parse(ICSharpCode.Core.ResourceService.GetString(@"Zenrolor_Dialog_Caption"));
            }
        }

        /// <summary>
        /// 警告提示的标题
        /// </summary>
        public static string WarnCaption
        {
            get
            {
                return StringParser.Parse(ICSharpCode.Core.ResourceService.GetString(@"Zenrolor_Dialog_WarnCaption"));
            }
        }

        /// <summary>
        /// 错误提示的标题
        /// </summary>
        public static string ErrorCaption
        {
            get
            {
                return StringParser.Parse(ICSharpCode.Core.ResourceService.GetString(@"Zenrolor_Dialog_ErrorCaption"));
            }
        }

        /// <summary>
        /// 数据库连接失败
        /// </summary>
        public static string DataBaseConnectError
        {
            get
            {
                return StringParser.Parse(ICSharpCode.Core.ResourceService.GetString(@"Zenrolor_Msg_DataBaseConnect_Error"));
            }
        }

        /// <summary>
        /// 请选择
        /// </summary>
        public static string PleaseSelect
        {
            get
            {
                return StringParser.Parse(ICSharpCode.Core.ResourceService.GetString(@"Zenrolor_Msg_PleaseSelect_Text"));
            }
        }

        /// <summary>
        /// 设置当前语言属性
        /// </summary>
        /// <param name="cultureName"></param>
        public static void SetCurrentCultureInfo(string cultureName)
        {
            // A null or empty name does nothing.
            if (!string.IsNullOrEmpty(cultureName))
            {
                try
                {
                    string current=Thread.CurrentThread.CurrentUICulture.Name;
                    // The comparison is exact, so "zh-cn" against "zh-CN" counts as a change and
                    // sets the same culture again and raises the event.
                    if (current != cultureName)
                    {
                        // An unknown name makes the CultureInfo constructor throw. The catch below
                        // logs that and leaves the language unchanged with nothing saved and no
                        // event; it also logs exceptions from LanguageChanged handlers.
                        CultureInfo info = new CultureInfo(cultureName);
                        Thread.CurrentThread.CurrentUICulture = info;
                        // Saved before the event fires, so handlers that read the property already
                        // get the new name.
                        ICSharpCode.Core.PropertyService.Set<string>("cultureName", cultureName);
                        if (LanguageChanged != null)
                        {
                            LanguageChanged(null, EventArgs.Empty);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error("设置语言失败：" + ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 刷新当前语言属性
        /// </summary>
        public static void RefreshCultureInfo()
        {
            // No event is raised here. This method has no try block, so a stored name that is not
            // a valid culture throws to the caller.
            string cultureName = ICSharpCode.Core.PropertyService.Get<string>("cultureName", "zh-CN");
            if (!string.IsNullOrEmpty(cultureName))
            {
                CultureInfo info = new CultureInfo(cultureName);
                Thread.CurrentThread.CurrentUICulture = info;
            }
        }
    }
}
