/*
 * Reads and writes the project's XML configuration: wizard entries, data sources, form object
 * descriptions, form titles and command lists. The wizard and data-source parsers return an empty
 * dictionary when the file is missing and throw when a required attribute is absent or a Name
 * repeats. Form files go through ReadXmlFile, which wraps their text in a DOCUMENT_ELEMENT root so
 * files with several top-level elements parse; the form-title and object parsers then address
 * nodes beneath that wrapper. GetProjectFormMenus combines the form folder scan and the command
 * file into one list of menu items.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;

namespace Zenrolor.Basic
{
    public class XmlHandler
    {
        /// <summary>
        /// 解析项目导向信息XML文件
        /// </summary>
        /// <param name="fileName"></param>
        public static Dictionary<String, ProjectWizard> ParseFromProjectWizardXml(string fileName)
        {
            Dictionary<String, ProjectWizard> dic = new Dictionary<String, ProjectWizard>();
            // A missing file is not an error; the caller gets an empty dictionary.
            if (File.Exists(fileName))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fileName);
                // Matches ProjectWizard elements at any depth, not only under the root.
                XmlNodeList oList = xmlDoc.GetElementsByTagName("ProjectWizard");
                ProjectWizard pw = null;
                foreach (XmlNode xn in oList)
                {
                    pw = new ProjectWizard();
                    // Every attribute must be present, since Value is read straight from the
                    // indexer; a repeated Name makes Add throw.
                    pw.Name = xn.Attributes["Name"].Value;
                    pw.EnglishName = xn.Attributes["EnglishName"].Value;
                    pw.EnglishShortName = xn.Attributes["EnglishShortName"].Value;
                    // A blank or whitespace ImageIndex gives -1; any other text must parse as an
                    // integer or Convert throws.
                    pw.ImageIndex = string.IsNullOrWhiteSpace(xn.Attributes["ImageIndex"].Value) ? -1 : Convert.ToInt32(xn.Attributes["ImageIndex"].Value);
                    pw.Description = xn.Attributes["Description"].Value;
                    pw.EnglishDescription = xn.Attributes["EnglishDescription"].Value;
                    dic.Add(pw.Name, pw);
                }
            }
            return dic;
        }

        /// <summary>
        /// 解析dataSource.xml中配置的数据源
        /// </summary>
        /// <param name="fileName"></param>
        public static Dictionary<String, DataSourceItem> ParseFromDataSourceXml(string fileName)
        {
            Dictionary<String, DataSourceItem> dic = new Dictionary<String, DataSourceItem>();
            if (File.Exists(fileName))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fileName);
                XmlNodeList oList = xmlDoc.GetElementsByTagName("DataSourceItem");
                DataSourceItem dsi = null;
                foreach (XmlNode xn in oList)
                {
                    dsi = new DataSourceItem();
                    dsi.Name = xn.Attributes["Name"].Value;
                    dsi.Driver = xn.Attributes["Driver"].Value;
                    dsi.Server = xn.Attributes["Server"].Value;
                    dsi.UserName = xn.Attributes["UserName"].Value;
                    dsi.Password = xn.Attributes["Password"].Value;
                    // The attribute is spelled DataBase, matching what GenerateDataSourceXml
                    // writes.
                    dsi.Database = xn.Attributes["DataBase"].Value;
                    // This is the only optional attribute: a missing or non-numeric value falls
                    // back to 5.
                    dsi.ConnectionTimeout = GetAttributeIntValue(xn, "ConnectionTimeout", 5);
                    dsi.DriverAssembly = xn.Attributes["DriverAssembly"].Value;
                    dsi.DriverClass = xn.Attributes["DriverClass"].Value;
                    dsi.DataSourceClass = xn.Attributes["DataSourceClass"].Value;
                    // A repeated Name makes Add throw, as in the wizard parser.
                    dic.Add(dsi.Name, dsi);
                }
            }
            return dic;
        }

        /// <summary>
        /// 保存数据源配置
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="fileName"></param>
        public static void GenerateDataSourceXml(Dictionary<string, DataSourceItem> dic, string fileName)
        {
            // Writes one DataSourceItem element per dictionary value under a DataSources root,
            // using the attribute names the parser reads, so a saved file loads back into the same
            // items. The dictionary keys themselves are not written, and the parser rekeys the
            // items by Name.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("DataSources");
            foreach (DataSourceItem dsi in dic.Values)
            {
                XmlElement child = doc.CreateElement("DataSourceItem");
                XmlAttribute name = doc.CreateAttribute("Name"); name.Value = dsi.Name; child.Attributes.Append(name);
                XmlAttribute driver = doc.CreateAttribute("Driver"); driver.Value = dsi.Driver; child.Attributes.Append(driver);
                XmlAttribute server = doc.CreateAttribute("Server"); server.Value = dsi.Server; child.Attributes.Append(server);
                XmlAttribute userName = doc.CreateAttribute("UserName"); userName.Value = dsi.UserName; child.Attributes.Append(userName);
                XmlAttribute pwd = doc.CreateAttribute("Password"); pwd.Value = dsi.Password; child.Attributes.Append(pwd);
                XmlAttribute dataBase = doc.CreateAttribute("DataBase"); dataBase.Value = dsi.Database; child.Attributes.Append(dataBase);
                XmlAttribute connectionTimeout = doc.CreateAttribute("ConnectionTimeout"); connectionTimeout.Value = dsi.ConnectionTimeout.ToString(); child.Attributes.Append(connectionTimeout);
                XmlAttribute driverAssembly = doc.CreateAttribute("DriverAssembly"); driverAssembly.Value = dsi.DriverAssembly; child.Attributes.Append(driverAssembly);
                XmlAttribute driverClass = doc.CreateAttribute("DriverClass"); driverClass.Value = dsi.DriverClass; child.Attributes.Append(driverClass);
                XmlAttribute dataSourceClass = doc.CreateAttribute("DataSourceClass"); dataSourceClass.Value = dsi.DataSourceClass; child.Attributes.Append(dataSourceClass);
                root.AppendChild(child);
            }
            doc.AppendChild(root);
            doc.Save(fileName);
        }

        /// <summary>
        /// 解析窗口XML
        /// </summary>
        /// <param name="fileName"></param>
        public static Dictionary<String, ObjectDescriptor> ParseFormXml(string fileName)
        {
            Dictionary<String, ObjectDescriptor> dic = new Dictionary<String, ObjectDescriptor>();
            if (File.Exists(fileName))
            {
                XmlDocument xmlDoc = ReadXmlFile(fileName);
                // Object elements are collected at every depth, so nested objects become entries
                // of their own, with their enclosing object as parent.
                XmlNodeList oList = xmlDoc.GetElementsByTagName("Object");
                ObjectDescriptor obj = null;
                foreach (XmlNode xn in oList)
                {
                    obj = new ObjectDescriptor();
                    obj.Name = xn.Attributes["name"].Value;
                    // The first Object with a given name wins; later ones with the same name are
                    // skipped, not merged.
                    if (dic.ContainsKey(obj.Name))
                    { }
                    else
                    {
                        // ParentName is set only when the enclosing element has a name attribute.
                        // A top-level Object sits directly under the unnamed wrapper, so its
                        // ParentName stays null.
                        if (xn.ParentNode != xn.OwnerDocument && xn.ParentNode.Attributes["name"] != null)
                        {
                            obj.ParentName = xn.ParentNode.Attributes["name"].Value;
                        }
                        // Only direct Property children are listed, in document order; properties
                        // of nested objects belong to those objects.
                        foreach (XmlNode node in xn.ChildNodes)
                        {
                            if (node.Name == "Property")
                            {
                                obj.Properties.Add(node.Attributes["name"].Value);
                            }
                        }
                        dic.Add(xn.Attributes["name"].Value, obj);
                    }

                }
                // Forces a full garbage collection after the parse, once per file.
                GC.Collect();
            }
            return dic;
        }


        /// <summary>
        /// 获取项目节点栏
        /// 用于UI组态中添加窗体时，左侧节点栏
        /// </summary>
        /// <param name="mcProjectPath">项目路径</param>
        /// <returns></returns>
        public static Dictionary<string, string> GetProjectFormNode(string mcProjectPath)
        {
            Dictionary<string, string> nodeList = new Dictionary<string, string>();
            // Each .xml file directly inside the nodeForm folder is one form. The key is the file
            // name without extension and the value is its Text property, so Main.xml gives the key
            // Main.
            string path = Path.Combine(mcProjectPath, "nodeForm");
            if (Directory.Exists(path))
            {
                DirectoryInfo di = new DirectoryInfo(path);
                foreach (FileInfo fi in di.GetFiles("*.xml", SearchOption.TopDirectoryOnly))
                {
                    // GetFormText reads each file through ReadXmlFile, so one malformed form file
                    // makes the whole scan throw.
                    nodeList.Add(Path.GetFileNameWithoutExtension(fi.Name), GetFormText(fi.FullName));
                }
            }


            return nodeList;
        }

        public static Dictionary<string, List<string>> GetProjectCommands(string mcProjectPath)
        {
            Dictionary<string, List<string>> nodeList = new Dictionary<string, List<string>>();
            string path = Path.Combine(mcProjectPath, "nodeCommand.xml");
            if (File.Exists(path))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                // Groups the guid of every Property element by its actionname, in document order:
                // (open, g1), (close, g2), (open, g3) give open: [g1, g3] and close: [g2].
                XmlNodeList oList = xmlDoc.GetElementsByTagName("Property");
                List<string> commands = null;
                foreach (XmlNode xn in oList)
                {
                    // 命令名称
                    string key = xn.Attributes["actionname"].Value;
                    if (!nodeList.ContainsKey(key))
                    {
                        commands = new List<string>();
                        commands.Add(xn.Attributes["guid"].Value);
                        // The list stored for a key is the one later Add calls extend, and it is
                        // handed unchanged to RunConfigMenuItem.CommandValue.
                        nodeList.Add(key, commands);
                    }
                    else
                    {
                        nodeList[key].Add(xn.Attributes["guid"].Value);
                    }
                }
            }
            return nodeList;
        }


        /// <summary>
        /// 获取项目菜单项（窗体与命令）
        /// 用于UI组态中添加窗体时，左侧节点栏
        /// </summary>
        /// <param name="mcProjectPath">项目路径</param>
        /// <returns></returns>
        public static List<RunConfigMenuItem> GetProjectFormMenus(string mcProjectPath)
        {
            Dictionary<string, string> dic = GetProjectFormNode(mcProjectPath);
            List<RunConfigMenuItem> plist = new List<RunConfigMenuItem>();

            RunConfigMenuItem model = null;
            // Form items come first, then command items. Form items keep the default CreateType
            // Form and ShowType Document, and their FormFile equals the file name without
            // extension.
            foreach (string key in dic.Keys)
            {
                model = new RunConfigMenuItem();
                model.FormFile = key;
                model.ID = key;
                // The form's title fills both FormText and Text, so ToString shows the title
                // followed by the file name with .xml.
                model.FormText = dic[key];
                model.Text = dic[key];
                model.IsSystem = false;
                plist.Add(model);
            }

            Dictionary<string, List<string>> commandDic = GetProjectCommands(mcProjectPath);
            foreach (string cmdKey in commandDic.Keys)
            {
                model = new RunConfigMenuItem();
                // The prefix keeps a command's ID distinct from a form whose file has the same
                // name as the command.
                model.ID = "Command_" + cmdKey;
                model.FormText = cmdKey;
                model.Text = cmdKey;                
                model.CreateType = CreateType.Command;
                model.CommandValue = commandDic[cmdKey];
                model.IsSystem = false;
                plist.Add(model);
            }

            return plist;
        }

        //获取窗体显示文字
        private static string GetFormText(string fileName)
        {
            string formText = string.Empty;
            XmlDocument xmlDoc = ReadXmlFile(fileName);
            // Reads the first top-level Object under the wrapper; the file must have one, and
            // every Property child must carry a name attribute. If several Property elements are
            // named Text, the last one wins; with none, the title is empty.
            XmlNode rootNode = xmlDoc.SelectSingleNode("DOCUMENT_ELEMENT/Object");
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                if (node.Name == "Property" && node.Attributes["name"].InnerText == "Text")
                {
                    formText = node.InnerText;
                }
            }
            return formText;
        }

        /// <summary>
        /// 读取XML文件
        /// 文件内容可能包含多个根节点，读取时在外层添加一个根节点
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns></returns>
        private static XmlDocument ReadXmlFile(string fileName)
        {
            try
            {
                StreamReader oReader = new StreamReader(fileName);
                string strRead = oReader.ReadToEnd();
                oReader.Close();
                // The text is wrapped as it is, so the file must hold element content only; a
                // leading XML declaration would land inside the wrapper and fail to parse.
                strRead = "<DOCUMENT_ELEMENT>" + strRead + "</DOCUMENT_ELEMENT>";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strRead);
                return xmlDoc;
            }
            catch (Exception ex)
            {
                // Read and parse errors are written to the console and rethrown to the caller.
                Console.Write(ex.Message);
                throw ex;
            }
        }


        /// <summary>
        /// 获取XML字符属性值
        /// </summary>
        /// <param name="node"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static String GetAttributeStringValue(XmlNode node, String attributeName, String defaultValue)
        {
            if (node.Attributes[attributeName] != null)
            {
                // Only a missing attribute gives the default; an empty value is returned as an
                // empty string.
                return node.Attributes[attributeName].Value;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 获取XML整数属性值
        /// </summary>
        /// <param name="node"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int GetAttributeIntValue(XmlNode node, String attributeName, int defaultValue)
        {
            if (node.Attributes[attributeName] != null)
            {
                // A value that doesn't parse gives the default, as a missing attribute does.
                return Int32.TryParse(node.Attributes[attributeName].Value, out int value) ? value : defaultValue;
            }
            // Also used by ParseFromDataSourceXml for ConnectionTimeout.
            return defaultValue;
        }

        /// <summary>
        /// 获取XML布尔属性值
        /// </summary>
        /// <param name="node"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool GetAttributeBoolValue(XmlNode node, String attributeName, bool defaultValue)
        {
            if (node.Attributes[attributeName] != null)
            {
                // As above, an unparsable value gives the default; parsing accepts
                // "True"/"false" in any case but not "1".
                return Boolean.TryParse(node.Attributes[attributeName].Value, out bool value) ? value : defaultValue;
            }
            return defaultValue;
        }
    }
}
