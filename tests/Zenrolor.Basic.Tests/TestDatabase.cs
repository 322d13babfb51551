/*
 * Holds the connection settings for the test MariaDB and provides two helpers built on them. Item
 * builds a DataSourceItem for the code under test. Execute runs SQL directly through MySql.Data to
 * set up tables and rows before a test.
 */
using System;
using MySql.Data.MySqlClient;

namespace Zenrolor.Basic.Tests
{
    /// <summary>
    /// The MariaDB that .ci/mariadb starts, read from ZENROLOR_DB_* with the same defaults.
    /// </summary>
    public static class TestDatabase
    {
        /// <summary>
        /// Each setting is read once, when the class is first used, so changing an environment
        /// variable later in the run has no effect.
        /// </summary>
        public static readonly string Host = Setting("ZENROLOR_DB_HOST", "127.0.0.1");
        public static readonly string User = Setting("ZENROLOR_DB_USER", "zenrolor");
        public static readonly string Password = Setting("ZENROLOR_DB_PASSWORD", "zenrolor");
        public static readonly string Name = Setting("ZENROLOR_DB_NAME", "zenrolor_test");

        private static string Setting(string name, string defaultValue)
        {
            // The default is used only when the variable is unset; a variable set to an empty
            // string is used as it is.
            return Environment.GetEnvironmentVariable(name) ?? defaultValue;
        }

        /// <summary>
        /// A data source on the test database through the MySQL branch and the driver stand-in.
        /// </summary>
        public static DataSourceItem Item(string name)
        {
            return new DataSourceItem
            {
                Name = name,
                Driver = "MySql",
                Server = Host,
                UserName = User,
                Password = Password,
                Database = Name,
                DriverAssembly = "Stubs",
                DriverClass = "Stubs.MySqlDatabaseDriver",
                DataSourceClass = ""
            };
        }

        public static void Execute(string sql)
        {
            // No port is given, so the client library's default port is used.
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder { Server = Host, UserID = User, Password = Password, Database = Name };
            using (MySqlConnection connection = new MySqlConnection(builder.ConnectionString))
            using (MySqlCommand command = new MySqlCommand(sql, connection))
            {
                // Each call opens its own connection and disposes it on return, so nothing carries
                // over between calls.
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
