/*
 * Holds one process-wide instance, built by the static field initializer, that exposes a single
 * ConsoleLoggingService. The private constructor leaves Instance as the only way to reach it, so
 * every caller shares the same logging object.
 */
using ICSharpCode.Core.Services;

namespace Zenrolor.Core.Service
{
    /// <summary>
    /// 服务管理器：提供平台的公共服务.
    /// </summary>
    public class ZenrolorServiceManager
    {
        private static readonly ZenrolorServiceManager instance = new ZenrolorServiceManager();

        private readonly ConsoleLoggingService loggingService = new ConsoleLoggingService();

        private ZenrolorServiceManager()
        {
        }

        /// <summary>
        /// 实例
        /// </summary>
        public static ZenrolorServiceManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 日志服务，与 ICSharpCode.Core.LoggingService 写到同一处.
        /// </summary>
        public ConsoleLoggingService LoggingService
        {
            get { return loggingService; }
        }
    }
}
