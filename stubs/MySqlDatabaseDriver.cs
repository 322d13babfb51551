/*
 * Stand-in for the database drivers that DataSourceFactory.GenerateDataSourceTree loads by
 * DataSourceItem.DriverAssembly and DriverClass; the real drivers are outside code that no
 * registry serves. This one reads MySQL and MariaDB servers through MySql.Data:
 * DriverAssembly="Stubs", DriverClass="Stubs.MySqlDatabaseDriver".
 */
using System.Collections.Generic;
using System.Data;
using ICSharpCode.Data.Core.Interfaces;
using MySql.Data.MySqlClient;

namespace Stubs
{
    /// <summary>
    /// MySQL/MariaDB 数据库驱动.
    /// </summary>
    public class MySqlDatabaseDriver : IDatabaseDriver
    {
        public IDatasource CreateNewIDatasource(string server, string userName, string password)
        {
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
            builder.Server = server;
            builder.UserID = userName;
            builder.Password = password;
            return new MySqlDatasource(builder.ConnectionString);
        }

        public void PopulateDatabases(IDatasource datasource)
        {
            MySqlDatasource source = (MySqlDatasource)datasource;
            source.Databases.Clear();
            DataTable schemata = Query(source.ConnectionString, "SELECT SCHEMA_NAME FROM information_schema.SCHEMATA ORDER BY SCHEMA_NAME", null);
            foreach (DataRow row in schemata.Rows)
            {
                source.Databases.Add(new MySqlDatabase(source.ConnectionString, (string)row[0]));
            }
        }

        /// <summary>
        /// Runs a query whose only parameter, @db, is the database name.
        /// </summary>
        internal static DataTable Query(string connectionString, string sql, string database)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            using (MySqlCommand command = new MySqlCommand(sql, connection))
            {
                command.Parameters.AddWithValue("@db", database);
                connection.Open();
                DataTable table = new DataTable();
                using (MySqlDataReader reader = command.ExecuteReader())
                {
                    table.Load(reader);
                }
                return table;
            }
        }
    }

    /// <summary>
    /// 一台服务器上的数据库列表.
    /// </summary>
    public class MySqlDatasource : IDatasource
    {
        private readonly IList<IDatabase> databases = new List<IDatabase>();

        public MySqlDatasource(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; private set; }

        public IList<IDatabase> Databases
        {
            get { return databases; }
        }
    }

    /// <summary>
    /// 一个数据库：表及其列、视图及其列、存储过程.
    /// </summary>
    public class MySqlDatabase : IDatabase
    {
        private readonly string connectionString;
        private readonly string name;

        public MySqlDatabase(string connectionString, string name)
        {
            this.connectionString = connectionString;
            this.name = name;
            Tables = new List<ITable>();
            Views = new List<IView>();
            Procedures = new List<IProcedure>();
        }

        public IList<ITable> Tables { get; private set; }

        public IList<IView> Views { get; private set; }

        public IList<IProcedure> Procedures { get; private set; }

        public void LoadDatabase()
        {
            Tables.Clear();
            Views.Clear();
            Procedures.Clear();
            Dictionary<string, SchemaObject> objects = new Dictionary<string, SchemaObject>();
            DataTable tables = MySqlDatabaseDriver.Query(connectionString, "SELECT TABLE_NAME, TABLE_TYPE FROM information_schema.TABLES WHERE TABLE_SCHEMA = @db ORDER BY TABLE_NAME", name);
            foreach (DataRow row in tables.Rows)
            {
                SchemaObject item = new SchemaObject((string)row[0]);
                objects.Add(item.Name, item);
                if ((string)row[1] == "VIEW")
                {
                    Views.Add(item);
                }
                else
                {
                    Tables.Add(item);
                }
            }
            DataTable columns = MySqlDatabaseDriver.Query(connectionString, "SELECT TABLE_NAME, COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = @db ORDER BY TABLE_NAME, ORDINAL_POSITION", name);
            foreach (DataRow row in columns.Rows)
            {
                SchemaObject owner;
                if (objects.TryGetValue((string)row[0], out owner))
                {
                    owner.Items.Add(new SchemaObject((string)row[1]));
                }
            }
            DataTable procedures = MySqlDatabaseDriver.Query(connectionString, "SELECT ROUTINE_NAME FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = @db AND ROUTINE_TYPE = 'PROCEDURE' ORDER BY ROUTINE_NAME", name);
            foreach (DataRow row in procedures.Rows)
            {
                Procedures.Add(new SchemaObject((string)row[0]));
            }
        }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// A table, view, column or procedure: a name and, for tables and views, their columns.
    /// </summary>
    public class SchemaObject : ITable, IView, IColumn, IProcedure
    {
        private readonly IList<IColumn> items = new List<IColumn>();

        public SchemaObject(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public string TableName
        {
            get { return Name; }
        }

        public IList<IColumn> Items
        {
            get { return items; }
        }
    }
}
