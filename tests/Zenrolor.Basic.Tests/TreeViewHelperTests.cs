/*
 * Saves a TreeView to XML with SaveToXml and loads it into a second TreeView with LoadFromXml. It
 * then checks that names, text, tooltips, image indexes and tags survive and can be found by name.
 */
using System.Windows.Forms;
using Xunit;
using Zenrolor.Basic;

namespace Zenrolor.Basic.Tests
{
    public class TreeViewHelperTests
    {
        [Fact]
        public void SavesLoadsAndFindsTreeNodes()
        {
            using (TempFolder folder = new TempFolder())
            using (TreeView saved = new TreeView())
            using (TreeView loaded = new TreeView())
            {
                TreeNode root = saved.Nodes.Add("project", "项目");
                TreeNode forms = root.Nodes.Add("nodeForm", "窗体");
                forms.Tag = "forms";
                // This Add overload takes the key, which becomes the node's Name, followed by the
                // text, the image index and the selected image index.
                TreeNode main = forms.Nodes.Add("main", "主界面", 2, 3);
                main.Tag = "main.xml";
                main.ToolTipText = "tip";
                saved.Nodes.Add("nodeDevice", "设备");
                string file = folder.File("project.xml");
                saved.SaveToXml(file);

                loaded.LoadFromXml(file);
                Assert.Equal(2, loaded.Nodes.Count);
                TreeNode read = loaded.GetFirstNodeByNodeName("main");
                Assert.Equal("主界面", read.Text);
                Assert.Equal("tip", read.ToolTipText);
                Assert.Equal(2, read.ImageIndex);
                Assert.Equal(3, read.SelectedImageIndex);
                // The path joins the tags below the root with a backslash: forms, then main.xml.
                // The root itself gives an empty path.
                Assert.Equal("forms\\main.xml", read.GetPathNoRoot());
                Assert.Equal("", loaded.Nodes[0].GetPathNoRoot());
                Assert.Same(read, loaded.GetChildNodesByNodeName("nodeForm")[0]);
                // A name with no match gives null rather than an empty list.
                Assert.Null(loaded.GetChildNodesByNodeName("missing"));
                Assert.Null(loaded.GetFirstNodeByNodeName("missing"));
            }
        }
    }
}
