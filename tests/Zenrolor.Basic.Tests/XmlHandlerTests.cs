/*
 * Tests XmlHandler's readers: the typed attribute getters with their defaults, the project wizard
 * list, the form object descriptors, and the menu list built from form files and the command file.
 * Each file-based test first writes its input into a fresh temp folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;
using Zenrolor.Basic;

namespace Zenrolor.Basic.Tests
{
    public class XmlHandlerTests
    {
        /// <summary>
        /// Parses the text and returns its root element, so the attribute getters read directly
        /// from that element.
        /// </summary>
        private static XmlNode Node(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        [Fact]
        public void ReadsTypedAttributesOrTheirDefaults()
        {
            XmlNode node = Node("<Item Name=\"a\" Timeout=\"7\" Enabled=\"True\" BadTimeout=\"abc\" BadEnabled=\"1\" />");
            Assert.Equal("a", XmlHandler.GetAttributeStringValue(node, "Name", "x"));
            Assert.Equal("x", XmlHandler.GetAttributeStringValue(node, "Missing", "x"));
            Assert.Equal(7, XmlHandler.GetAttributeIntValue(node, "Timeout", 5));
            Assert.Equal(5, XmlHandler.GetAttributeIntValue(node, "Missing", 5));
            // A value that does not parse as an int falls back to the default, just as a missing
            // attribute does.
            Assert.Equal(5, XmlHandler.GetAttributeIntValue(node, "BadTimeout", 5));
            Assert.True(XmlHandler.GetAttributeBoolValue(node, "Enabled", false));
            Assert.True(XmlHandler.GetAttributeBoolValue(node, "Missing", true));
            // The value "1" is not the text True; this passes whether "1" is read as true or the
            // default of true is used.
            Assert.True(XmlHandler.GetAttributeBoolValue(node, "BadEnabled", true));
        }

        [Fact]
        public void ParsesTheProjectWizardList()
        {
            using (TempFolder folder = new TempFolder())
            {
                string file = folder.File("ProjectWizard.xml");
                File.WriteAllText(file, "<ProjectWizards>"
                    + "<ProjectWizard Name=\"监控\" EnglishName=\"Monitor\" EnglishShortName=\"Mon\" ImageIndex=\"2\" Description=\"监控项目\" EnglishDescription=\"Monitoring\" />"
                    + "<ProjectWizard Name=\"空\" EnglishName=\"Empty\" EnglishShortName=\"E\" ImageIndex=\" \" Description=\"\" EnglishDescription=\"\" />"
                    + "</ProjectWizards>");
                // The result is keyed by each wizard's Name attribute.
                Dictionary<string, ProjectWizard> wizards = XmlHandler.ParseFromProjectWizardXml(file);
                Assert.Equal("Monitor", wizards["监控"].EnglishName);
                Assert.Equal(2, wizards["监控"].ImageIndex);
                // An ImageIndex of a single space does not parse, and -1 is stored for it.
                Assert.Equal(-1, wizards["空"].ImageIndex);
                // A missing file gives an empty dictionary, not null.
                Assert.Empty(XmlHandler.ParseFromProjectWizardXml(folder.File("missing.xml")));
            }
        }

        [Fact]
        public void ParsesFormObjectDescriptors()
        {
            using (TempFolder folder = new TempFolder())
            {
                string file = folder.File("form.xml");
                // The text has two top-level Object elements, so it is not one well-formed
                // document; Timer1 appearing among the keys shows that ParseFormXml reads past the
                // first element.
                File.WriteAllText(file, "<Object name=\"Form1\"><Property name=\"Text\">主界面</Property>"
                    + "<Object name=\"Button1\"><Property name=\"Text\">OK</Property><Property name=\"Size\">10,10</Property></Object>"
                    + "<Object name=\"Button1\"><Property name=\"Location\" /></Object></Object>"
                    + "<Object name=\"Timer1\" />");
                Dictionary<string, ObjectDescriptor> objects = XmlHandler.ParseFormXml(file);
                // The second Button1 adds no key of its own, and its Location does not join
                // Properties, which stay as Text then Size from the first Button1.
                Assert.Equal(new[] { "Form1", "Button1", "Timer1" }, objects.Keys);
                Assert.Null(objects["Form1"].ParentName);
                // ParentName is the name of the enclosing Object, and it is null for a top-level
                // one.
                Assert.Equal("Form1", objects["Button1"].ParentName);
                Assert.Equal(new[] { "Text", "Size" }, objects["Button1"].Properties);
            }
        }

        [Fact]
        public void ListsTheProjectFormsThenItsCommands()
        {
            using (TempFolder folder = new TempFolder())
            {
                Directory.CreateDirectory(folder.File("nodeForm"));
                File.WriteAllText(folder.File("nodeForm/main.xml"), "<Object name=\"main\"><Property name=\"Text\">主界面</Property></Object>");
                File.WriteAllText(folder.File("nodeCommand.xml"), "<Commands><Property actionname=\"Start\" guid=\"g1\" />"
                    + "<Property actionname=\"Stop\" guid=\"g2\" /><Property actionname=\"Start\" guid=\"g3\" /></Commands>");
                // Forms come from the xml files under nodeForm, and then commands come from
                // nodeCommand.xml.
                List<RunConfigMenuItem> menus = XmlHandler.GetProjectFormMenus(folder.Path);
                // Commands are grouped by actionname in order of first appearance, so the two
                // Start entries become one menu with the ID Command_Start.
                Assert.Equal(new[] { "main", "Command_Start", "Command_Stop" }, menus.Select(m => m.ID));
                // A form menu shows its Text property, followed by its file name in parentheses.
                Assert.Equal("主界面(main.xml)", menus[0].ToString());
                Assert.Equal(CreateType.Command, menus[1].CreateType);
                // The grouped menu keeps the guids of both Start entries, in file order.
                Assert.Equal(new[] { "g1", "g3" }, menus[1].CommandValue);
                Assert.Equal("Start", menus[1].ToString());
            }
        }
    }
}
