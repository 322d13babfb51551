/*
 * Answers three yes/no questions about the local machine: whether another process shares this
 * program's name, whether any process with a given name is running, and whether a TCP port has a
 * listener.
 */
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;


namespace Zenrolor.Basic
{
    public class ProcessHelper
    {
        /// <summary>
        /// 检查自己的程序是否已经在系统中存在，并且成功运行了
        /// </summary>
        /// <returns></returns>
        public static bool HaveRunningInstance()
        {
            // 获取当前活动进程  
            Process current = Process.GetCurrentProcess();

            // 获取指定进程名的所有的进程  
            Process[] currentRunnings = Process.GetProcessesByName(current.ProcessName);
            // 检测指定的进程名是否已经在系统中运行  
            if (currentRunnings.Length > 1)
            {
                // The list includes the current process itself, so more than one match means a
                // second copy; the check is by name only, so an unrelated program with the same
                // executable name also counts.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通过进程名查找进程
        /// </summary>
        /// <param name="processName">进程名称</param>
        /// <returns>进程是否已经启动</returns>
        public static bool FindByProcessName(string processName)
        {
            // GetProcessesByName expects the name without the .exe extension.
            Process[] runningPrc = Process.GetProcessesByName(processName);
            if (runningPrc == null || runningPrc.Length == 0)
                return false;
            return true;
        }

        /// <summary>
        /// 判断端口是否被占用
        /// </summary>
        /// <param name="port">端口号</param>
        /// <returns>端口是否被占用</returns>
        public static bool PortInUse(int port)
        {
            bool inUse = false;
            // Only active TCP listeners on any local address are checked; UDP sockets and outgoing
            // connections that use the port are not seen, so those cases return false.
            IPGlobalProperties ipProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] ipEndPoints = ipProperties.GetActiveTcpListeners();
            foreach (IPEndPoint endPoint in ipEndPoints)
            {
                if (endPoint.Port == port)
                {
                    inUse = true;
                    break;
                }
            }
            return inUse;
        }
    }
}
