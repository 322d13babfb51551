/*
 * Small shared types: constant names for fixed tree nodes, a property-grid wrapper for an editable
 * name, and IntakePath with IntakeNode. IntakePath groups controls into tube and valve lists, and
 * each IntakeNode pairs a control with reflected property descriptors. The copy constructors copy
 * references only, so copies share the underlying controls and property descriptors.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace Zenrolor.Basic
{
    /// <summary>
    /// 节点名称
    /// </summary>
    public class FixNodeName
    {
        /// <summary>
        /// Being const, these strings are compiled into every assembly that uses them, so changing
        /// a value needs those callers rebuilt too.
        /// </summary>
        public const string NodeFormName = "nodeForm";

        public const string NodeCommandName = "nodeCommand";

        public const string NodeDeviceName = "nodeDevice";
        public const string NodeDataSourceName = "nodeDataSource";
        
    }

    /// <summary>
    /// The Description and Category attributes make FormName appear in a PropertyGrid under that
    /// heading with that help text; its default is an empty string, not null.
    /// </summary>
    public class FormInfo
    {
        private string _name = "";

        /// <summary>
        /// 被选择项的名称，可修改。
        /// </summary>
        [Description("被选择项的名称，可修改。"), Category("选项名称")]
        public string FormName
        {
            get { return _name; }
            set { _name = value; }
        }
    }

    /// <summary>
    /// 强制通讯线路
    /// </summary>
    public class IntakePath
    {
        private int oldStatus = 0;//原状态
        /// <summary>
        /// 原状态
        /// </summary>
        public int OldStatus
        {
            get { return oldStatus; }
            set { oldStatus = value; }
        }

        private List<IntakeNode> tubes = new List<IntakeNode>();//管线时有值
        /// <summary>
        /// 管线时有值
        /// </summary>
        public List<IntakeNode> Tubes
        {
            get { return tubes; }
            set { tubes = value; }
        }

        private List<IntakeNode> valves = new List<IntakeNode>();//阀门时有值
        /// <summary>
        /// 阀门时有值
        /// </summary>
        public List<IntakeNode> Valves
        {
            get { return valves; }
            set { valves = value; }
        }

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public IntakePath()
        {
        }  
        /// <summary>
        /// 复制一个新的对象
        /// </summary>
        /// <param name="path"></param>
        public IntakePath(IntakePath path)
        {
            // The copy gets new lists holding the same IntakeNode objects: adding or removing
            // entries in one path leaves the other alone, but changing a node shows in both.
            // OldStatus is not copied and stays 0.
            tubes.AddRange(path.Tubes);
            valves.AddRange(path.Valves);
        }  
    }

    public class IntakeNode
    {
        private System.Windows.Forms.Control ctl;
        public System.Windows.Forms.Control Ctl
        {
            get { return ctl; }
            set { ctl = value; }
        }

        /// <summary>
        /// Stored as reflection descriptors; nothing in this class reads or invokes them.
        /// </summary>
        private System.Reflection.PropertyInfo linkProperty;

        public System.Reflection.PropertyInfo LinkProperty
        {
            get { return linkProperty; }
            set { linkProperty = value; }
        }
        private System.Reflection.PropertyInfo controlProperty;
        public System.Reflection.PropertyInfo ControlProperty
        {
            get { return controlProperty; }
            set { controlProperty = value; }
        }
        /// <summary>
        /// 无参构造函数
        /// </summary>
        public IntakeNode()
        {
        } 
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctl"></param>
        public IntakeNode(System.Windows.Forms.Control ctl)
        {
            this.ctl = ctl;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parent"></param>
        public IntakeNode(IntakeNode parent)
        {
            // Copies the parent's fields directly, so both nodes refer to the same control; a null
            // parent throws NullReferenceException.
            this.ctl = parent.ctl;
            linkProperty = parent.linkProperty;
            controlProperty = parent.controlProperty;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="linkProperty"></param>
        public IntakeNode(System.Windows.Forms.Control ctl, System.Reflection.PropertyInfo linkProperty)
        {
            // ControlProperty stays null with this constructor.
            this.ctl = ctl;
            this.linkProperty = linkProperty;
        }
    }
}
