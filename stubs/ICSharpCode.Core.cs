/*
 * Stand-in for ICSharpCode.Core, the host's core services, which no package registry serves.
 * Only the members that Zenrolor.Basic calls: logging to standard error, string resources that
 * the host registers, ${res:Name} expansion and properties kept in memory.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading;

namespace ICSharpCode.Core.Services
{
    /// <summary>
    /// Logging service that writes one line per message to standard error.
    /// </summary>
    public class ConsoleLoggingService
    {
        public void Debug(string message)
        {
            Write("DEBUG", message);
        }

        public void Warn(string message)
        {
            Write("WARN", message);
        }

        public void Error(string message)
        {
            Write("ERROR", message);
        }

        public void Error(string message, Exception exception)
        {
            Write("ERROR", message + " " + exception);
        }

        private static void Write(string level, string message)
        {
            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1} {2}", DateTime.Now, level, message);
        }
    }
}

namespace ICSharpCode.Core
{
    /// <summary>
    /// 日志服务
    /// </summary>
    public static class LoggingService
    {
        private static readonly Services.ConsoleLoggingService service = new Services.ConsoleLoggingService();

        public static void Debug(string message)
        {
            service.Debug(message);
        }

        public static void Warn(string message)
        {
            service.Warn(message);
        }

        public static void Error(string message)
        {
            service.Error(message);
        }

        public static void Error(string message, Exception exception)
        {
            service.Error(message, exception);
        }
    }

    /// <summary>
    /// 资源服务：在宿主登记的资源中按当前界面语言查找字符串.
    /// </summary>
    public static class ResourceService
    {
        private static readonly List<ResourceManager> managers = new List<ResourceManager>();

        /// <summary>
        /// Registers the string resources of a host or library; later registrations are searched
        /// first.
        /// </summary>
        public static void RegisterStrings(ResourceManager manager)
        {
            lock (managers)
            {
                managers.Insert(0, manager);
            }
        }

        /// <summary>
        /// Looks the name up in Thread.CurrentThread.CurrentUICulture; an unknown name comes back
        /// as it is.
        /// </summary>
        public static string GetString(string name)
        {
            lock (managers)
            {
                foreach (ResourceManager manager in managers)
                {
                    string value = manager.GetString(name, Thread.CurrentThread.CurrentUICulture);
                    if (value != null)
                    {
                        return value;
                    }
                }
            }
            return name;
        }
    }

    /// <summary>
    /// 字符串解析：展开 ${res:Name} 标记.
    /// </summary>
    public static class StringParser
    {
        private static readonly Regex resourceTag = new Regex(@"\$\{res:([^}]+)\}");

        public static string Parse(string text)
        {
            if (text == null)
            {
                return null;
            }
            return resourceTag.Replace(text, match => ResourceService.GetString(match.Groups[1].Value));
        }
    }

    /// <summary>
    /// 属性服务，保存在内存中.
    /// </summary>
    public static class PropertyService
    {
        private static readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public static T Get<T>(string key, T defaultValue)
        {
            lock (properties)
            {
                object value;
                if (properties.TryGetValue(key, out value) && value is T)
                {
                    return (T)value;
                }
            }
            return defaultValue;
        }

        public static void Set<T>(string key, T value)
        {
            lock (properties)
            {
                properties[key] = value;
            }
        }
    }
}
