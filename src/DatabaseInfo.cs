/*
 * Holds a database connection string for editing in a designer or property grid, starting from a
 * default that points to a local database file.
 */
using System.ComponentModel;

namespace Zenrolor.Basic
{
    /// <summary>
    /// 数据库连接功能(实现设置数据库连接属性).
    /// </summary>
    public class DataBaseInfo
    {
        private string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=iscada.mdb";

        [Description("数据库的连接串"), Category("数据库连接串")]
        public string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        public DataBaseInfo()
        {
        }
    }
}
