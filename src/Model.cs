/*
 * Plain serializable data holders for the project tooling. ProjectWizard and ObjectDescriptor are
 * filled one per XML element by the XmlHandler parsers. RunConfigMenuItem describes one menu
 * entry, either a form or a command, as built by XmlHandler.GetProjectFormMenus. None of the
 * classes checks its values; the only behavior is RunConfigMenuItem.ToString, which picks its
 * label from CreateType.
 */
using System;
using System.Collections.Generic;

namespace Zenrolor.Basic
{
    /// <summary>
    /// One wizard entry as read from a ProjectWizard element. ImageIndex is -1 when the source
    /// attribute is blank, and Name is the dictionary key, so it must be unique within a file.
    /// </summary>
    [Serializable]
    public class ProjectWizard
    {
        public string Name { get; set; }
        public string EnglishName { get; set; }
        public string EnglishShortName { get; set; }
        public int ImageIndex { get; set; }
        public string Description { get; set; }
        public string EnglishDescription { get; set; }
    }

    /// <summary>
    /// Describes one named Object element of a form file: the name of the element that encloses it
    /// and the names of its direct Property children, in document order.
    /// </summary>
    [Serializable]
    public class ObjectDescriptor
    {
        private String parentName;
        private String name;
        /// <summary>
        /// Starts as an empty list so Properties.Add works without setup; the setter can replace
        /// it, including with null.
        /// </summary>
        private List<String> properties = new List<String>();

        public ObjectDescriptor() { }
        /// <summary>
        /// 父对象名称
        /// </summary>
        public String ParentName
        {
            set { this.parentName = value; }
            get { return parentName; }
        }
        /// <summary>
        /// 对象名称
        /// </summary>
        public String Name
        {
            set { this.name = value; }
            get { return this.name; }
        }

        public List<String> Properties
        {
            get { return this.properties; }
            set { this.properties = value; }
        }
    }

    [Serializable]
    public class RunConfigMenuItem
    {
        private string _ID = string.Empty;
        public string ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }
        private string _text = string.Empty;
        public string Text
        {
            get { return this._text; }
            set { this._text = value; }
        }

        private string _formFile = string.Empty;
        /// <summary>
        /// 窗体文件名
        /// </summary>
        public string FormFile
        {
            get { return this._formFile; }
            set { this._formFile = value; }
        }

        private string _formText = string.Empty;
        /// <summary>
        /// 窗体显示文字
        /// </summary>
        public string FormText
        {
            get { return this._formText; }
            set { this._formText = value; }
        }

        private string _icon = string.Empty;
        public string ICON
        {
            get { return _icon; }
            set { this._icon = value; }
        }

        private System.Drawing.Image _img = null;
        public System.Drawing.Image Img
        {
            get { return this._img; }
            set { this._img = value; }
        }

        private int _index = 0;
        public int Index
        {
            get { return this._index; }
            set { this._index = value; }
        }

        private string _shortCut = string.Empty;
        public string ShortCut
        {
            get { return this._shortCut; }
            set { this._shortCut = value; }
        }

        private FormShowType _showType = FormShowType.Document;
        public FormShowType ShowType
        {
            get { return this._showType; }
            set { this._showType = value; }
        }

        /// <summary>
        /// 菜单创建类型：窗体，命令
        /// </summary>
        private CreateType _createType = CreateType.Form;
        public CreateType CreateType
        {
            get { return this._createType; }
            set { this._createType = value; }
        }

        /// <summary>
        /// 是否为系统菜单
        /// </summary>
        private bool _isSystem = false;
        public bool IsSystem
        {
            get { return this._isSystem; }
            set { this._isSystem = value; }
        }

        /// <summary>
        /// 是否自动加载
        /// </summary>
        private bool _isAutoLoad = false;
        public bool IsAutoLoad
        {
            get { return this._isAutoLoad; }
            set { this._isAutoLoad = value; }
        }

        /// <summary>
        /// Holds a reference to another item, so serializing an item also serializes its whole
        /// parent chain.
        /// </summary>
        private RunConfigMenuItem _parent = null;
        public RunConfigMenuItem Parent
        {
            get { return this._parent; }
            set { this._parent = value; }
        }

        /// <summary>
        /// Stays null for form items; GetProjectFormMenus assigns it only for commands, where it
        /// holds the guid values collected for that command name.
        /// </summary>
        private List<string> _commandValue = null;
        /// <summary>
        /// 命令对象值
        /// </summary>
        public List<string> CommandValue
        {
            get { return _commandValue; }
            set { _commandValue = value; }
        }

        /// <summary>
        /// Forms show the text, plus the form file with an .xml suffix when one is set. Text "Home"
        /// with FormFile "Main" gives "Home(Main.xml)", and with no FormFile it gives just "Home".
        /// Commands show only the text, and any other CreateType gives an empty string.
        /// </summary>
        public override string ToString()
        {
            if (_createType == CreateType.Form)
            {
                if (String.IsNullOrEmpty(FormFile))
                {
                    return String.Format("{0}", _text);
                }
                else
                {
                    return String.Format("{0}({1}.xml)", _text, FormFile);
                }
            }
            else if (_createType == CreateType.Command)
            {
                return String.Format("{0}", _text);
            }

            return string.Empty;
        }

    }
    
}
