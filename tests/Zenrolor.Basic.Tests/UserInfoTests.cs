/*
 * Checks UserInfo against the test database: a role sees only the forms granted to it, and role ID
 * -99 sees every form whose last column is '0'. The second test raises ReLogin on
 * UserInfo.Instance.
 */
using System.IO;
using System.Linq;
using Xunit;
using Zenrolor.Basic;

namespace Zenrolor.Basic.Tests
{
    public class UserInfoTests
    {
        [Fact]
        public void ListsThePermittedFormsOfARole()
        {
            // The tables are dropped and recreated from the Schema.sql beside the test assembly,
            // so no rows remain from an earlier run.
            TestDatabase.Execute("DROP TABLE IF EXISTS BasForm, BasRolePermission;"
                + File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(UserInfo).Assembly.Location), "Schema.sql"))
                + "INSERT INTO BasForm VALUES ('f1', 'Main', '主界面', 'Form', '0'), ('f2', 'Alarm', '报警', 'Form', '0'), ('f3', 'Old', '旧', 'Form', '1');"
                + "INSERT INTO BasRolePermission VALUES ('r1', 'f1', 'Form'), ('r1', 'f3', 'Form'), ('r2', 'f2', 'Form');");
            DataSourceFactory.Instance.RefreshDataFromFile("no-such-dataSource.xml");
            DataSourceFactory.Instance.Add("Users", TestDatabase.Item("Users"));
            RunSchema.Instance.ProjectPath = Path.GetTempPath();
            RunSchema.Instance.EventConfigPath = "";
            RunSchema.Instance.RunSchemaDic["DataSource.Local"] = "Users";

            UserInfo user = new UserInfo("u1", "operator", "操作员", "r1");
            // r1 is granted both f1 and f3, yet only Main is expected, so f3, whose last column is
            // '1', is left out.
            Assert.Equal(new[] { "Main" }, user.PurviewList);

            user.RoleID = "-99";
            Assert.Equal("zenrolor", user.UserName);
            // OrderBy removes any dependence on row order; Old is absent here as well.
            Assert.Equal(new[] { "Alarm", "Main" }, user.PurviewList.OrderBy(s => s));
            Assert.Equal(new[] { "Alarm", "Main" }, user.AllFormPurview.OrderBy(s => s));
        }

        [Fact]
        public void RaisesReLoginOnTheSharedUser()
        {
            int raised = 0;
            // The handler is never removed, so it stays attached to Instance after the test.
            UserInfo.Instance.OnReLogin += (sender, e) => raised++;
            UserInfo.Instance.TriggerReLoginEvent();
            Assert.Equal(1, raised);
        }
    }
}
