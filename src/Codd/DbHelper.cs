/*
 * Runs one command against a connection from a DbSession and loads the whole result into a
 * DataTable. The command uses the current CommandType and CommandText plus any pending parameters,
 * which ClearParameter empties. Each ToDataTable call creates, opens and disposes its own
 * connection, so the helper holds no open connection between calls. Any failure is logged and
 * gives null, so callers must check the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using ICSharpCode.Core;

namespace Zenrolor.Codd.Session
{
    /// <summary>
    /// 数据库访问帮助类.
    /// </summary>
    public class DbHelper
    {
        private readonly DbSession session;
        private readonly List<DbParameter> parameters = new List<DbParameter>();

        public DbHelper(DbSession session)
        {
            this.session = session;
            // Defaults to Text, so CommandText is sent as SQL unless the caller switches it, for
            // example to StoredProcedure.
            CommandType = CommandType.Text;
        }

        /// <summary>
        /// 命令类型
        /// </summary>
        public CommandType CommandType { get; set; }

        /// <summary>
        /// 命令文本
        /// </summary>
        public string CommandText { get; set; }

        /// <summary>
        /// 清空待用的参数
        /// </summary>
        public void ClearParameter()
        {
            parameters.Clear();
        }

        /// <summary>
        /// 执行查询并返回结果表；连接或查询失败时记录错误并返回 null.
        /// </summary>
        public DataTable ToDataTable()
        {
            try
            {
                using (DbConnection connection = session.CreateConnection())
                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = CommandText;
                    command.CommandType = CommandType;
                    // The pending parameters are added to each new command, and the list keeps
                    // them until ClearParameter is called.
                    command.Parameters.AddRange(parameters.ToArray());
                    // Opening comes after the command is set up because CreateConnection hands
                    // back an unopened connection.
                    connection.Open();
                    DataTable table = new DataTable();
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        // Load reads every row before the reader and connection are disposed, so
                        // the returned table needs no connection.
                        table.Load(reader);
                    }
                    return table;
                }
            }
            catch (Exception ex)
            {
                // Any exception ends here, including an unreachable server or bad SQL, and null is
                // returned instead of rethrowing.
                LoggingService.Error("执行查询失败：" + ex.Message, ex);
                return null;
            }
        }
    }
}
