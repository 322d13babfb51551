/*
 * Keeps a key/value configuration read from a RunSchema.xml file of add elements as one shared
 * dictionary. The file is looked for first in ProjectPath and, if it is absent there, in
 * EventConfigPath, so a path set after the first read takes effect only on the next parse. Reads
 * go through RunSchemaDic, which parses lazily. The write methods save only to the ProjectPath
 * copy and then parse again, so the dictionary follows the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using ICSharpCode.Core;

namespace Zenrolor.Basic
{
    public class RunSchema
    {
        /// <summary>
        /// Created on the first use of Instance; every caller shares this one object.
        /// </summary>
        private static RunSchema _instance;

        private string _projectPath = string.Empty;
        private string _eventConfigPath = string.Empty;

        private string _runSchemaFilePath = "RunSchema.xml";
        private Dictionary<string, string> _runSchemaDic = new Dictionary<string, string>();
        /// <summary>
        /// RunSchema字典
        /// </summary>
        public Dictionary<string, string> RunSchemaDic
        {
            get
            {
                // An empty dictionary triggers a parse, so when the file is missing or holds no
                // add elements, each read of this property parses again.
                if (_runSchemaDic.Count == 0)
                {
                    ParseFromRunSchema();
                }
                return _runSchemaDic;
            }
            private set
            {
                _runSchemaDic = value;
            }
        }
        /// <summary>
        /// 获取或设置工程目录
        /// </summary>
        public string ProjectPath
        {
            get { return _projectPath; }
            set { _projectPath = value; }
        }

        /// <summary>
        /// 获得或设置事件配置文件地址
        /// </summary>
        public string EventConfigPath
        {
            get { return _eventConfigPath; }
            set { _eventConfigPath = value; }
        }

        /// <summary>
        /// 获取RunSchema实例
        /// </summary>
        public static RunSchema Instance
        {
            get
            {
                if (_instance == null) _instance = new RunSchema();
                return _instance;
            }
        }

        /// <summary>
        /// 私有构造函数，工作在单例模式下
        /// </summary>
        private RunSchema()
        {
            _runSchemaDic = new Dictionary<string, string>();
        }

        /// <summary>
        /// 获取RunSchema文件路径
        /// </summary>
        /// <returns></returns>
        public string FilePath()
        { 
            // With an empty ProjectPath this is the bare file name, which resolves against the
            // process's current directory.
            return Path.Combine(_projectPath, _runSchemaFilePath); 
        }

        /// <summary>
        /// RunSchema文件是否存在
        /// </summary>
        /// <returns></returns>
        public bool Exists()
        {
            string path = FilePath();
            string eventConfigFilePath = Path.Combine(_eventConfigPath, _runSchemaFilePath);
            // Checks both places the parser looks; IsSchemaExists below checks only the
            // ProjectPath copy.
            if (File.Exists(path) || File.Exists(eventConfigFilePath))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 将RunSchema文件解析成为字典格式
        /// </summary>
        public void ParseFromRunSchema()
        {
            try
            {
                string filePath = FilePath();

                Dictionary<string, string> dic = new Dictionary<string, string>();
                if (!File.Exists(filePath))
                {
                    // Falls back to the event config folder only when the project copy is missing;
                    // the two files are never merged.
                    filePath = Path.Combine(_eventConfigPath, _runSchemaFilePath);
                }

                if (File.Exists(filePath))
                {
                    XmlDocument doc = new XmlDocument();
                    // A null resolver stops the loader from fetching external DTDs or entities
                    // that the file refers to.
                    doc.XmlResolver = null;
                    doc.Load(filePath);

                    XmlNodeList nodes = doc.GetElementsByTagName("add");
                    foreach (XmlNode node in nodes)
                    {
                        // An add element without a key or value attribute throws here; the catch
                        // logs and rethrows, and _runSchemaDic keeps its earlier content.
                        string key = node.Attributes["key"].Value;
                        // For a duplicate key the first value wins and later ones are only logged,
                        // so key A with values 1 then 2 leaves A = 1.
                        if (!dic.ContainsKey(key))
                        {
                            string value = node.Attributes["value"].Value;

                            dic.Add(key, value);
                        }
                        else
                        {
                            LoggingService.Error("配置文件中存在重复键的配置项，key = " + key);
                        }
                    }
                }
                else
                {
                    LoggingService.Warn("应用程序配置文件不存在!");
                }

                // The whole dictionary is replaced at once, so a key removed from the file also
                // disappears from RunSchemaDic.
                _runSchemaDic = dic;
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 更新到RunSchema文件
        /// </summary>
        /// <param name="dic"></param>
        public void UpdateToRunSchema(Dictionary<string, string> dic)
        {
            string filePath = FilePath();
            // A null or empty dictionary writes nothing and leaves the file as it was, but the
            // parse below still runs.
            if (dic != null && dic.Count > 0)
            {
                XmlDocument doc = new XmlDocument();

                // The file is rebuilt from scratch under a configuration root, so anything else it
                // held, such as comments, is lost; entries follow the dictionary's enumeration
                // order.
                XmlElement configuration = doc.CreateElement("configuration");

                foreach (string key in dic.Keys)
                {
                    XmlElement item = doc.CreateElement("add");

                    XmlAttribute attrKey = doc.CreateAttribute("key");
                    attrKey.Value = key;

                    XmlAttribute attrValue = doc.CreateAttribute("value");
                    attrValue.Value = dic[key];

                    item.Attributes.Append(attrKey);
                    item.Attributes.Append(attrValue);

                    configuration.AppendChild(item);
                }
                doc.AppendChild(configuration);

                // This always writes the ProjectPath copy, even when the data came from the
                // EventConfigPath fallback, and from then on the project copy wins on every parse.
                doc.Save(filePath);
            }

            ParseFromRunSchema();
        }


        /// <summary>
        /// 更新RunSchema文件中指定节的值
        /// </summary>
        /// <param name="key">需要更新的节的key</param>
        /// <param name="newValue">更新后的值</param>
        public void UpdateNodeValueToRunSchema(string key, string newValue)
        {
            try
            {
                string filePath = FilePath();
                // Only the ProjectPath copy is edited; when only the fallback exists, nothing is
                // written and a warning is logged.
                if (File.Exists(filePath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(filePath);

                    XmlNodeList nodes = doc.GetElementsByTagName("add");

                    bool hasNode = false;
                    foreach (XmlNode node in nodes)
                    {
                        if (node.Attributes["key"].Value == key)
                        {
                            node.Attributes["value"].Value = newValue;
                            hasNode = true;
                            break;
                        }
                    }

                    if (!hasNode)
                    {
                        XmlElement item = doc.CreateElement("add");

                        XmlAttribute attrKey = doc.CreateAttribute("key");
                        attrKey.Value = key;

                        XmlAttribute attrValue = doc.CreateAttribute("value");
                        attrValue.Value = newValue;

                        item.Attributes.Append(attrKey);
                        item.Attributes.Append(attrValue);

                        // A key that is not yet present is appended at the end of the root
                        // element, and the rest of the file is kept.
                        doc.DocumentElement.AppendChild(item);
                    }

                    doc.Save(filePath);
                }
                else
                {
                    LoggingService.Warn("应用程序配置文件不存在!");
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex.Message);
                throw ex;
            }

            // Runs after a save or after the warning, but not after an exception, because the
            // catch rethrows.
            ParseFromRunSchema();
        }


        public string GetConfigValue(string key, string defaultValue)
        {
            string value = string.Empty;
            // Going through RunSchemaDic loads the file on first use; for example,
            // GetConfigValue("Port", "8080") gives the stored text for Port, or "8080" when the
            // key is absent.
            if (RunSchemaDic.TryGetValue(key, out value))
            {
                return value;
            }
            else
                return defaultValue;
        }

        public bool IsSchemaExists()
        {
            string filePath = FilePath();
            if (File.Exists(filePath))
            {
                return true;
            }

            return false;
        }
    }
}
