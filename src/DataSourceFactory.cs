/*
 * Keeps the process-wide table of named database connection settings, loads and saves it through
 * XmlHandler, and turns it into a TreeNode hierarchy of databases, tables with columns, views with
 * columns and procedures. Loading or saving first updates the dictionary, then rebuilds the tree
 * on a new background thread, and afterwards runs each supplied callback on that same thread. Add,
 * Remove and Modify change the dictionary and raise DataSourceRefresh but do not rebuild the tree,
 * so Root only follows them after GenerateDataSourceTree or RefreshDataToFile runs. GetDbHelper
 * picks an ADO.NET provider factory and a connection-string format from the item's Driver text.
 * The MCDbType overloads first map a usage role to a configured source name.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;
using System.Threading;

using System.Runtime.Remoting;
using ICSharpCode.Data.Core.Interfaces;			// 数据源接口
using Zenrolor.Codd.Session;
using System.IO;

namespace Zenrolor.Basic
{
    /// <summary>
    /// 数据源工厂
    /// </summary>
    public class DataSourceFactory
    {
        /// <summary>
        /// 用于数据源列表描述的信息的TreeNode
        /// </summary>
        private TreeNode root = null;
        /// <summary>
        /// Single shared factory, created lazily by Instance on first access and kept for the life
        /// of the process.
        /// </summary>
        static DataSourceFactory instance;
        /// <summary>
        /// 数据源刷新事件
        /// </summary>
        public event EventHandler DataSourceRefresh;
        /// <summary>
        /// Private so Instance is the only way to get a factory; the placeholder root lets Root
        /// return a node before any tree has been built.
        /// </summary>
        private DataSourceFactory()
        {
            root = new TreeNode();
            root.Text = "数据源列表";
        }
        
        /// <summary>
        /// 实例
        /// </summary>
        public static DataSourceFactory Instance 
        {
            get
            {
                // Only the first call creates the object; every later call returns the same
                // instance.
                if (instance == null)
                {
                    instance = new DataSourceFactory();
                }
                return instance;
            }
        }

        /// <summary>
        /// 被记录的项
        /// </summary>
        private Dictionary<string, DataSourceItem> _dataSources = null;

        /// <summary>
        /// 从文件中更新数据
        /// </summary>
        /// <param name="fileName"></param>
        public void RefreshDataFromFile(string fileName,params CallBackDelegate[] callBack)
        {
            // When the file is missing, the list becomes an empty dictionary, no event is raised
            // and no tree is built, so Root keeps whatever tree it showed before.
            if (File.Exists(fileName))
            {
                _dataSources = XmlHandler.ParseFromDataSourceXml(fileName);
                if (DataSourceRefresh != null)
                {
                    // The event fires before the rebuild starts, so handlers already see the new
                    // dictionary while Root may still be the old tree.
                    DataSourceRefresh(this, EventArgs.Empty);
                }
                // The tree walk connects to every source and can be slow, so it runs on its own
                // thread and this method returns at once. Callbacks run on that worker thread only
                // after the tree is finished, so any Windows Forms control access inside them has
                // to go through Invoke.
                new Thread(new ThreadStart(() =>
                {
                    GenerateDataSourceTree();
                    foreach (CallBackDelegate item in callBack)
                    {
                        item();
                    }
                })).Start();
            }
            else
            {
                _dataSources = new Dictionary<string, DataSourceItem>();
            }
        }

        /// <summary>
        /// 将数据刷新到文件
        /// </summary>
        /// <param name="fileName"></param>
        public void RefreshDataToFile(string fileName, params CallBackDelegate[] callBack)
        {
            // Nothing is written when no list was ever loaded or added; in that case the callbacks
            // do not run either.
            if (_dataSources != null)
            {
                // The file is written synchronously on the caller's thread, and only the tree
                // rebuild and callbacks move to the background thread.
                XmlHandler.GenerateDataSourceXml(_dataSources, fileName);
                new Thread(new ThreadStart(() =>
                {
                    GenerateDataSourceTree();
                    foreach (CallBackDelegate item in callBack)
                    {
                        item();
                    }
                })).Start();
            }
        }

        /// <summary>
        /// 被记录的项,使用外部接口的话请使用此DataSources
        /// </summary>
        public Dictionary<string, DataSourceItem> DataSources
        {
            get
            {
                // Returns the live dictionary, so changes made directly through it do not raise
                // DataSourceRefresh.
                return this._dataSources;
            }
        }
        /// <summary>
        /// 用于数据源列表描述的信息的TreeNode
        /// </summary>
        public TreeNode Root
        {
            get
            {
                // GenerateDataSourceTree replaces this reference with a new node on every rebuild,
                // so callers should read Root again after a refresh rather than keep an old
                // reference.
                return root;
            }
        }

        #region 函数方法
		
		/// <summary>
        /// 生成数据源树
        /// </summary>
        public void GenerateDataSourceTree()
        {
            // Locking on the instance makes rebuilds from overlapping refresh calls run one after
            // another instead of interleaving on root.
            lock (this)
            {
                try
                {
                    // The old root is emptied before it is replaced, so anyone still holding the
                    // previous Root sees an empty node.
                    root.Nodes.Clear();
                    root = new TreeNode();
                    root.Text = "数据源列表";


                    if (_dataSources != null)
                    {
                        TreeNode dataSourceNode = null;
                        int sourceCount = 0;
                        // A copy of the list is walked, so Add, Remove or Modify during the slow
                        // rebuild doesn't break the enumeration.
                        foreach (DataSourceItem sourceItem in new List<DataSourceItem>(_dataSources.Values))
                        {
                            dataSourceNode = new TreeNode();
                            dataSourceNode.Text = sourceItem.Name;
                            dataSourceNode.ToolTipText = sourceItem.Driver;
                            // The driver is loaded by reflection from the assembly and class names
                            // stored in the item, and a fresh driver and datasource object are
                            // made for each source on each rebuild. A driver that fails to load or
                            // a server that can't be reached leaves out this source only.
                            IDatasource dataSource;
                            try
                            {
                                ObjectHandle driverHandle = Activator.CreateInstance(sourceItem.DriverAssembly, sourceItem.DriverClass);
                                IDatabaseDriver driver = driverHandle.Unwrap() as IDatabaseDriver;
                                dataSource = driver.CreateNewIDatasource(sourceItem.Server, sourceItem.UserName, sourceItem.Password);
                                driver.PopulateDatabases(dataSource);
                            }
                            catch (Exception e)
                            {
                                ICSharpCode.Core.LoggingService.Error("获取数据源" + sourceItem.Name + "失败：" + e.Message, e);
                                continue;
                            }

                            IDatabase db = null;
                            if (dataSource.Databases != null)
                            {
                                foreach (IDatabase item in dataSource.Databases)
                                {
                                    // The wanted database is found by exact, case-sensitive
                                    // comparison of each IDatabase's ToString with the configured
                                    // name. If none matches, the source node is still added but
                                    // has no children.
                                    if (item.ToString() == sourceItem.Database)
                                    {
                                        db = item;
                                        break;
                                    }
                                }
                                if (db != null)
                                {
                                    // The schema is loaded here so that Tables, Views and
                                    // Procedures are filled before they are read below.
                                    db.LoadDatabase();

                                    #region 数据表
                                    // Resulting layout: source node, then three group nodes
                                    // (tables, views, procedures), then one node per object, with
                                    // one child per column for tables and views.
                                    TreeNode tableTreeNode = new TreeNode();
                                    tableTreeNode.Text = "数据表";
                                    TreeNode tableNode = null;
                                    foreach (ITable table in db.Tables)
                                    {
                                        tableNode = new TreeNode();
                                        tableNode.Text = table.TableName;

                                        TreeNode childColumn = null;
                                        foreach (IColumn column in table.Items)
                                        {
                                            childColumn = new TreeNode();
                                            childColumn.Text = column.Name;
                                            tableNode.Nodes.Add(childColumn);
                                        }

                                        tableTreeNode.Nodes.Add(tableNode);
                                    }
                                    #endregion

                                    #region 视图
                                    TreeNode viewTreeNode = new TreeNode();
                                    viewTreeNode.Text = "数据视图";
                                    TreeNode viewNode = null;
                                    // Views and procedures may be null or empty; the group nodes
                                    // are added anyway, empty in that case. Tables are read
                                    // without this check.
                                    if (db.Views != null && db.Views.Count > 0)
                                    {
                                        foreach (IView view in db.Views)
                                        {
                                            viewNode = new TreeNode();
                                            viewNode.Text = view.Name;
                                            TreeNode childColumn = null;
                                            foreach (IColumn item in view.Items)
                                            {
                                                childColumn = new TreeNode();
                                                childColumn.Text = item.Name;
                                                viewNode.Nodes.Add(childColumn);
                                            }
                                            
                                            viewTreeNode.Nodes.Add(viewNode);
                                        }
                                    }
                                    #endregion


                                    #region 存储过程
                                    TreeNode prcTreeNode = new TreeNode();
                                    prcTreeNode.Text = "存储过程";
                                    TreeNode prcNode = null;
                                    if (db.Procedures != null && db.Procedures.Count > 0)
                                    {
                                        foreach (IProcedure prc in db.Procedures)
                                        {
                                            prcNode = new TreeNode();
                                            prcNode.Text = prc.Name;
                                            prcTreeNode.Nodes.Add(prcNode);
                                        }
                                    }
                                    #endregion

                                    dataSourceNode.Nodes.Add(tableTreeNode);
                                    dataSourceNode.Nodes.Add(viewTreeNode);
                                    dataSourceNode.Nodes.Add(prcTreeNode);
                                }
                            }
                            sourceCount++;
                            if (sourceCount > _dataSources.Values.Count)
                            {
                                break;
                            }
                            // A source node is attached only after all its children are built, so
                            // a partly built source never appears in the tree.
                            root.Nodes.Add(dataSourceNode);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any other failure, such as in reading the schema, ends the whole rebuild.
                    // Sources already attached stay in the new root, later ones are left out, and
                    // the error is only logged.
                    ICSharpCode.Core.LoggingService.Error("获取数据源列表失败：" + e.Message, e);
                }
            }
        }

        /// <summary>
        /// 添加项
        /// </summary>
        /// <param name="name"></param>
        /// <param name="item"></param>
        public void Add(string name, DataSourceItem item)
        {
            // Lazy creation lets Add work before any file has been loaded.
            if (_dataSources == null)
            {
                _dataSources = new Dictionary<string, DataSourceItem>();
            }
            // A duplicate name is ignored without an event, and the existing entry is kept.
            if (!IsExists(name))
            {
                _dataSources.Add(name, item);
                if (DataSourceRefresh != null)
                {
                    DataSourceRefresh(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 移除项
        /// </summary>
        /// <param name="name"></param>
        public void Remove(string name)
        {
            // An unknown name, or no list at all, does nothing and raises no event.
            if (IsExists(name))
            {
                _dataSources.Remove(name);
                if (DataSourceRefresh != null)
                {
                    DataSourceRefresh(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 修改项
        /// </summary>
        /// <param name="name"></param>
        /// <param name="newItem"></param>
        public void Modify(string name, DataSourceItem newItem)
        {
            // Modify only replaces an existing key. For an unknown name nothing is stored,
            // although an empty dictionary may have been created here.
            if (_dataSources == null)
            {
                _dataSources = new Dictionary<string, DataSourceItem>();
            }
            if (IsExists(name))
            {
                // The entry stays under the key name even if newItem.Name holds different text.
                _dataSources[name] = newItem;
                if (DataSourceRefresh != null)
                {
                    DataSourceRefresh(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 自动生成数据源名称
        /// </summary>
        /// <returns></returns>
        public string GetNextDataSourceName()
        {
            // Finds the lowest free number. For example, with DataSource1 and DataSource3 present,
            // 1 is taken, 2 is free, and the result is DataSource2.
            int num = 1;
            if (_dataSources == null)
            {
                return "DataSource1";
            }
            while (_dataSources.ContainsKey("DataSource" + num.ToString()))
            {
                num++;
            }
            return "DataSource" + num.ToString();
        }

        /// <summary>
        /// 判断数据源名称是否已存在
        /// </summary>
        /// <param name="dataSourceName"></param>
        /// <returns></returns>
        public bool IsExists(string dataSourceName)
        {
            if (_dataSources == null)
            {
                return false;
            }
            if (_dataSources.ContainsKey(dataSourceName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取数据源对象
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public DbHelper GetDbHelper(DataSourceItem item)
        {
            // Driver is compared after removing spaces and lowercasing, so "MS SQL Server" and
            // "mssqlserver" both select SQL Server. The connection string builder quotes item
            // values that hold ";" or "=", and only this branch adds ConnectionTimeout.
            if (item.Driver.Replace(" ", "").ToLower() == "mssqlserver")
            {
                string connStr = new DbConnectionStringBuilder { { "Persist Security Info", "True" }, { "Password", item.Password }, { "User ID", item.UserName }, { "Initial Catalog", item.Database }, { "Data Source", item.Server }, { "Connection Timeout", item.ConnectionTimeout } }.ConnectionString;
                DbSession session = new DbSession(System.Data.SqlClient.SqlClientFactory.Instance, connStr);
                return new DbHelper(session);
            }
            else if (item.Driver.Replace(" ", "").ToLower() == "oracle")
            {
                // The Oracle string uses Server as the data source and leaves Database out.
                string connStr = new DbConnectionStringBuilder { { "Persist Security Info", "True" }, { "Password", item.Password }, { "User ID", item.UserName }, { "Data Source", item.Server } }.ConnectionString;
                DbSession session = new DbSession(Oracle.DataAccess.Client.OracleClientFactory.Instance, connStr);
                return new DbHelper(session);
            }
            else if (item.Driver.Replace(" ", "").ToLower() == "mysql")
            {
                string connStr = new DbConnectionStringBuilder { { "Persist Security Info", "True" }, { "Password", item.Password }, { "User ID", item.UserName }, { "Initial Catalog", item.Database }, { "Data Source", item.Server } }.ConnectionString;
                DbSession session = new DbSession(MySql.Data.MySqlClient.MySqlClientFactory.Instance, connStr);
                return new DbHelper(session);
            }
            else if (item.Driver.Replace(" ", "").ToLower() == "access")
            {
                // For Access, Server holds the database file path opened through the Jet OLE DB
                // provider, and Database is not used.
                string connStr = new DbConnectionStringBuilder { { "Provider", "Microsoft.Jet.OLEDB.4.0" }, { "Data Source", item.Server }, { "User ID", item.UserName }, { "Jet OLEDB:Database Password", item.Password } }.ConnectionString;
                DbSession session = new DbSession(System.Data.OleDb.OleDbFactory.Instance, connStr);
                return new DbHelper(session);
            }
            else
            {
                // Any other Driver text falls back to the SQL Server client without a timeout
                // setting, so a misspelt driver name still returns a SQL Server helper.
                string connStr = new DbConnectionStringBuilder { { "Persist Security Info", "True" }, { "Password", item.Password }, { "User ID", item.UserName }, { "Initial Catalog", item.Database }, { "Data Source", item.Server } }.ConnectionString;
                DbSession session = new DbSession(System.Data.SqlClient.SqlClientFactory.Instance, connStr);
                return new DbHelper(session);
            }
        }

        /// <summary>
        /// 获取数据源对象
        /// </summary>
        /// <param name="dbName"></param>
        /// <returns></returns>
        public DbHelper GetDbHelper(string dbName)
        {
            DataSourceItem item=null;
            // Returns null when nothing is loaded or the name is unknown, so callers must check
            // before using the helper.
            if (Instance.DataSources != null && Instance.DataSources.TryGetValue(dbName, out item))
            {
                return GetDbHelper(item);
            }
            else return null;
        }

        /// <summary>
        /// 获取数据源
        /// </summary>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public DataSourceItem GetDataSourceItem(MCDbType dbType)
        {
            // The role is turned into a configured source name first, then looked up; the result
            // is null when that name is not in the list.
            string dbName = GetDataSourceName(dbType);
            DataSourceItem item = null;
            if (Instance.DataSources != null && Instance.DataSources.TryGetValue(dbName, out item))
            {
                return item;
            }
            else return null;
        }

        /// <summary>
        /// 获取数据源对象
        /// </summary>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public DbHelper GetDbHelper(MCDbType dbType)
        {
            string dbName = GetDataSourceName(dbType);
            DataSourceItem item = null;
            if (Instance.DataSources != null && Instance.DataSources.TryGetValue(dbName, out item))
            {
                return GetDbHelper(item);
            }
            else return null;
        }

        /// <summary>
        /// 获取数据源对象
        /// </summary>
        /// <param name="dbtype"></param>
        /// <returns></returns>
        public string GetDataSourceName(MCDbType dbtype)
        {
            // Each role reads its own config key and uses a default name when the key is unset:
            // Local and BackView default to DataSource1, Server to DataSource2, Curve to
            // DataSource3, CurveServer to DataSource4 and LocalOne to DataSource5. These defaults
            // match the names GetNextDataSourceName gives the first five sources. Any other value
            // uses Local's key.
            switch (dbtype)
            {
                case MCDbType.Local:
                    return RunSchema.Instance.GetConfigValue("DataSource.Local", "DataSource1");
                case MCDbType.Server:
                    return RunSchema.Instance.GetConfigValue("DataSource.Server", "DataSource2");
                case MCDbType.Curve:
                    return RunSchema.Instance.GetConfigValue("DataSource.Curve", "DataSource3");
				case MCDbType.CurveServer:
                    return RunSchema.Instance.GetConfigValue("DataSource.CurveServer", "DataSource4");
				case MCDbType.LocalOne:
                    return RunSchema.Instance.GetConfigValue("DataSource.LocalOne", "DataSource5");
                case MCDbType.BackView:
                    return RunSchema.Instance.GetConfigValue("DataSource.BackView", "DataSource1");
				    default:
                    return RunSchema.Instance.GetConfigValue("DataSource.Local", "DataSource1");
            }
        }
        #endregion
        /// <summary>
        /// 数据库类型
        /// </summary>
        public enum MCDbType
        {
            /// <summary>
            /// 用于本地存储
            /// </summary>
            Local,
            /// <summary>
            /// 用于服务器存储
            /// </summary>
            Server,
            /// <summary>
            /// 用于：打天车曲线查看时打开文件或者保存打开的数据
            /// </summary>
            Curve,
			/// <summary>
            /// 用于：打天车服务器曲线查看时打开文件或者保存打开的数据
            /// </summary>
            CurveServer,
            /// <summary>
            /// 用于本地存储,仅单个数据库
            /// </summary>
            LocalOne,
            /// <summary>
            /// 用于回顾数据
            /// </summary>
            BackView,



        }
    }
}
