/*
 * Pairs an ADO.NET provider factory with a connection string, so callers such as DbHelper stay
 * independent of the provider. Each CreateConnection call returns a new, unopened connection that
 * the caller must open and dispose.
 */
using System.Data.Common;

namespace Zenrolor.Codd.Session
{
    /// <summary>
    /// 数据库会话：数据提供程序工厂与连接串.
    /// </summary>
    public class DbSession
    {
        private readonly DbProviderFactory factory;
        private readonly string connectionString;

        public DbSession(DbProviderFactory factory, string connectionString)
        {
            this.factory = factory;
            this.connectionString = connectionString;
        }

        /// <summary>
        /// 创建一个使用本会话连接串的连接（未打开）.
        /// </summary>
        public DbConnection CreateConnection()
        {
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            return connection;
        }
    }
}
