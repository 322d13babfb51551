/*
 * Exercises the shared DataSourceFactory singleton. It covers saving and loading the data source
 * file, editing the named list with its DataSourceRefresh event, building the schema tree through
 * the driver, and resolving a role to a database helper. xUnit builds a new test class instance
 * for each test, so the constructor empties the shared list before every test by loading a file
 * that does not exist. Items from TestDatabase name the Stubs.MySqlDatabaseDriver class, as the
 * first test checks, and the tests that touch a server need that database.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;

namespace Zenrolor.Basic.Tests
{
    public class DataSourceFactoryTests
    {
        /// <summary>
        /// Holds only a reference to the singleton, so the list and the event handlers persist
        /// across tests.
        /// </summary>
        private readonly DataSourceFactory factory = DataSourceFactory.Instance;

        public DataSourceFactoryTests()
        {
            // A missing file empties the shared list.
            factory.RefreshDataFromFile("no-such-dataSource.xml");
        }

        /// <summary>
        /// Returns the texts of the direct child nodes in their tree order.
        /// </summary>
        private static string[] Texts(TreeNode node)
        {
            return node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        [Fact]
        public void SavesAndLoadsTheDataSourceFileAndRebuildsTheTree()
        {
            using (TempFolder folder = new TempFolder())
            {
                string file = folder.File("dataSource.xml");
                factory.Add("Main", TestDatabase.Item("Main"));
                ManualResetEvent saved = new ManualResetEvent(false);
                // The save finishes on its own and then calls back, so the test waits up to 30
                // seconds before reading the file.
                factory.RefreshDataToFile(file, () => saved.Set());
                Assert.True(saved.WaitOne(30000));
                Assert.Equal("Stubs.MySqlDatabaseDriver", XmlHandler.ParseFromDataSourceXml(file)["Main"].DriverClass);

                // Empties the list first, so the following load has to bring "Main" back from the
                // file.
                factory.RefreshDataFromFile("no-such-dataSource.xml");
                string[] sources = null;
                ManualResetEvent loaded = new ManualResetEvent(false);
                // The tree is built after the load and reported through the callback. The test
                // expects DataSources to be filled already when the call returns, before the wait.
                factory.RefreshDataFromFile(file, () => { sources = Texts(factory.Root); loaded.Set(); });
                Assert.Equal(TestDatabase.Host, factory.DataSources["Main"].Server);
                Assert.True(loaded.WaitOne(30000));
                Assert.Equal(new[] { "Main" }, sources);
            }
        }

        [Fact]
        public void EditsTheListAndRaisesDataSourceRefresh()
        {
            int refreshes = 0;
            System.EventHandler counter = (sender, e) => refreshes++;
            factory.DataSourceRefresh += counter;
            try
            {
                // The next name is the lowest unused "DataSourceN": DataSource1 for an empty list.
                // After DataSource1 and DataSource3 are added, it is DataSource2, which fills the
                // gap.
                Assert.Equal("DataSource1", factory.GetNextDataSourceName());
                factory.Add("DataSource1", TestDatabase.Item("DataSource1"));
                factory.Add("DataSource3", TestDatabase.Item("DataSource3"));
                // An Add under a name that already exists is ignored. The stored item keeps the
                // name DataSource1, and the event fires only for the two successful adds.
                factory.Add("DataSource1", TestDatabase.Item("Other"));
                Assert.Equal("DataSource1", factory.DataSources["DataSource1"].Name);
                Assert.Equal("DataSource2", factory.GetNextDataSourceName());
                Assert.Equal(2, refreshes);

                factory.Modify("DataSource3", TestDatabase.Item("Changed"));
                // A Modify of an unknown name neither adds an item nor raises the event, so the
                // count rises to 3 only.
                factory.Modify("Unknown", TestDatabase.Item("Unknown"));
                Assert.Equal("Changed", factory.DataSources["DataSource3"].Name);
                Assert.False(factory.IsExists("Unknown"));
                Assert.Equal(3, refreshes);

                factory.Remove("DataSource1");
                // The second Remove finds nothing and raises no event, so the count ends at 4.
                factory.Remove("DataSource1");
                Assert.False(factory.IsExists("DataSource1"));
                Assert.True(factory.IsExists("DataSource3"));
                Assert.Equal(4, refreshes);
            }
            finally
            {
                // Detaching the handler matters because the singleton would otherwise keep
                // counting during later tests.
                factory.DataSourceRefresh -= counter;
            }
        }

        [Fact]
        public void BuildsTheSchemaTreeOfASource()
        {
            // Rebuilds the table, view and procedure so that the tree contents are known. The view
            // is dropped before the table it selects from.
            TestDatabase.Execute("DROP VIEW IF EXISTS v_machine; DROP TABLE IF EXISTS machine; DROP PROCEDURE IF EXISTS p_machine;"
                + "CREATE TABLE machine (id INT, label VARCHAR(20));"
                + "CREATE VIEW v_machine AS SELECT label FROM machine;"
                + "CREATE PROCEDURE p_machine() SELECT id FROM machine;");
            factory.Add("Plant", TestDatabase.Item("Plant"));
            // The tree is built before this call returns here, since the assertions read it
            // directly.
            factory.GenerateDataSourceTree();

            // The root holds one node per source. Under a source come the table, view and
            // procedure groups in that order, then their objects, then the column names in table
            // order.
            TreeNode source = factory.Root.Nodes[0];
            Assert.Equal("Plant", source.Text);
            Assert.Equal(new[] { "数据表", "数据视图", "存储过程" }, Texts(source));
            // Looks the table up by name because the database may hold other tables. Views are
            // compared exactly, so v_machine must be the only view.
            TreeNode table = source.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "machine");
            Assert.Equal(new[] { "id", "label" }, Texts(table));
            Assert.Equal(new[] { "v_machine" }, Texts(source.Nodes[1]));
            Assert.Equal(new[] { "label" }, Texts(source.Nodes[1].Nodes[0]));
            Assert.Contains("p_machine", Texts(source.Nodes[2]));
        }

        [Fact]
        public void GivesTheDatabaseHelperOfTheLocalRole()
        {
            using (TempFolder folder = new TempFolder())
            {
                // Points the run schema at a temporary folder, then maps the Local role to the
                // source named "Plant".
                RunSchema.Instance.ProjectPath = folder.Path;
                RunSchema.Instance.UpdateToRunSchema(new Dictionary<string, string> { { "DataSource.Local", "Plant" } });
                factory.Add("Plant", TestDatabase.Item("Plant"));
                Assert.Equal("Plant", factory.GetDataSourceName(DataSourceFactory.MCDbType.Local));
                // Same checks that the role gives the very item in the list, not a copy.
                Assert.Same(factory.DataSources["Plant"], factory.GetDataSourceItem(DataSourceFactory.MCDbType.Local));

                DbHelper helper = factory.GetDbHelper(DataSourceFactory.MCDbType.Local);
                helper.CommandText = "SELECT 1 AS one UNION SELECT 2";
                DataTable table = helper.ToDataTable();
                // SELECT 1 UNION SELECT 2 yields two distinct rows.
                Assert.Equal(2, table.Rows.Count);
                // A source name that is not in the list gives no helper at all.
                Assert.Null(factory.GetDbHelper("Unknown"));

                DataSourceItem silent = TestDatabase.Item("Silent");
                // A host under the reserved .invalid domain cannot resolve, so opening the
                // connection fails. ToDataTable is expected to return null instead of throwing.
                silent.Server = "nothing.invalid";
                DbHelper unreachable = factory.GetDbHelper(silent);
                unreachable.CommandText = "SELECT 1";
                Assert.Null(unreachable.ToDataTable());
            }
        }
    }
}
