/*
 * Checks language switching through LanguageHelper. SetCurrentCultureInfo sets the thread's UI
 * culture, stores its name as "cultureName" in PropertyService and raises LanguageChanged, and the
 * captions then come from the library's string resources. RefreshCultureInfo brings the stored
 * culture back after the thread's culture has been changed directly. An unknown culture name
 * changes neither the culture, the stored name nor the event count. The finally block restores the
 * original culture and detaches the handler so that other tests are not affected.
 */
using System.Globalization;
using System.Resources;
using System.Threading;
using ICSharpCode.Core;
using Xunit;
using Zenrolor.Basic;

namespace Zenrolor.Basic.Tests
{
    public class LanguageHelperTests
    {
        static LanguageHelperTests()
        {
            // Registers the library's string resources once per test run, before any test of this
            // class reads a caption.
            ResourceService.RegisterStrings(new ResourceManager("Zenrolor.Basic.StringResources", typeof(LanguageHelper).Assembly));
        }

        [Fact]
        public void SwitchesTheCaptionsLanguage()
        {
            CultureInfo original = Thread.CurrentThread.CurrentUICulture;
            int changes = 0;
            System.EventHandler counter = (sender, e) => changes++;
            LanguageHelper.LanguageChanged += counter;
            try
            {
                LanguageHelper.SetCurrentCultureInfo("en-US");
                Assert.Equal("Information", LanguageHelper.Caption);
                Assert.Equal(1, changes);
                Assert.Equal("en-US", PropertyService.Get("cultureName", ""));

                // Changes the culture directly, bypassing the helper, so that the refresh has a
                // stored name to restore.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
                LanguageHelper.RefreshCultureInfo();
                Assert.Equal("en-US", Thread.CurrentThread.CurrentUICulture.Name);
                Assert.Equal("Database connection failed", LanguageHelper.DataBaseConnectError);

                LanguageHelper.SetCurrentCultureInfo("zh-CN");
                Assert.Equal(new[] { "提示", "警告", "错误", "数据库连接失败", "请选择" }, new[] { LanguageHelper.Caption, LanguageHelper.WarnCaption, LanguageHelper.ErrorCaption, LanguageHelper.DataBaseConnectError, LanguageHelper.PleaseSelect });
                Assert.Equal(2, changes);

                // The unknown name is ignored: culture and property stay zh-CN, and the event
                // count stays at 2.
                LanguageHelper.SetCurrentCultureInfo("no-such-culture-name");
                Assert.Equal("zh-CN", Thread.CurrentThread.CurrentUICulture.Name);
                Assert.Equal("zh-CN", PropertyService.Get("cultureName", ""));
                Assert.Equal(2, changes);
            }
            finally
            {
                LanguageHelper.LanguageChanged -= counter;
                Thread.CurrentThread.CurrentUICulture = original;
            }
        }
    }
}
