/*
 * Serializable record holding one connection's settings. GenerateDataSourceTree uses
 * DriverAssembly and DriverClass to load a driver, and Server, UserName, Password and Database to
 * reach the schema. GetDbHelper reads Driver to choose the provider and builds the connection
 * string from the remaining fields. Name is display text only, while the factory's dictionary key
 * is kept separately.
 */
using System;

namespace Zenrolor.Basic
{
    /// <summary>
    /// 数据源对象
    /// </summary>
    [Serializable]
    public class DataSourceItem
    {
        private string name;//数据源名称
        /// <summary>
        /// 数据源名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string driver;//驱动
        /// <summary>
        /// 驱动
        /// </summary>
        public string Driver
        {
            get { return driver; }
            set { driver = value; }
        }
        
        private string server;//服务器地址
        /// <summary>
        /// 服务器地址
        /// </summary>
        public string Server
        {
            get { return server; }
            set { server = value; }
        }

        private string userName;//用户名
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        private string password;//密码
        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        private string database;//数据库名
        /// <summary>
        /// 数据库名
        /// </summary>
        public string Database
        {
            get { return database; }
            set { database = value; }
        }

        /// <summary>
        /// Defaults to 5 seconds, and it is written only into SQL Server connection strings.
        /// </summary>
        private int connectionTimeout = 5;//链接超时时间，单位：秒
        /// <summary>
        /// 链接超时时间，单位：秒
        /// </summary>
        public int ConnectionTimeout
        {
            get { return connectionTimeout; }
            set { connectionTimeout = value; }
        }

        /// <summary>
        /// Passed with DriverClass to Activator.CreateInstance, and the class it names must
        /// implement IDatabaseDriver.
        /// </summary>
        private string driverAssembly;//驱动dll
        /// <summary>
        /// 驱动dll
        /// </summary>
        public string DriverAssembly
        {
            get { return driverAssembly; }
            set { driverAssembly = value; }
        }

        private string driverClass;//驱动类名
        /// <summary>
        /// 驱动类名
        /// </summary>
        public string DriverClass
        {
            get { return driverClass; }
            set { driverClass = value; }
        }

        private string dataSourceClass;
        public string DataSourceClass
        {
            get { return dataSourceClass; }
            set { dataSourceClass = value; }
        }
        
    }
}
