/*
 * Extension methods that round-trip a WinForms TreeView through an XML file and look nodes up in
 * it. SaveToXml writes the top-level nodes and recurses through ToXmlElement, and LoadFromXml
 * mirrors that with ToTreeNode, so both sides must agree on the Node element and its six
 * attributes. Tag survives only as its ToString text, so after loading every Tag is a string. The
 * lookup helpers search by node Name through the whole tree, and GetPathNoRoot builds a backslash
 * path from the Tag values of a node's ancestors.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using Zenrolor.Codd.Session;
using System.Xml.Serialization;

namespace Zenrolor.Basic
{
    /// <summary>
    /// TreeView辅助类
    /// </summary>
    public static class TreeViewHelper
    {
        /// <summary>
        /// Writes every node of the tree as nested Node elements under a ZenrolorPrj root, one
        /// attribute per property, so LoadFromXml can read them back in the same shape.
        /// </summary>
        public static void SaveToXml(this TreeView tv, string filePath)
        {
            // Each top-level node is written here and its descendants by ToXmlElement. The root
            // element is added to the document only after all its children, and Save overwrites
            // any existing file at the path.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("ZenrolorPrj");
            foreach (TreeNode node in tv.Nodes)
            {
                XmlElement child = doc.CreateElement("Node");
                XmlAttribute name = doc.CreateAttribute("Name");
                XmlAttribute text = doc.CreateAttribute("Text");
                XmlAttribute toolTip = doc.CreateAttribute("ToolTipText");
                XmlAttribute tag = doc.CreateAttribute("Tag");
                XmlAttribute imageIndex = doc.CreateAttribute("ImageIndex");
                XmlAttribute selectedImageIndex = doc.CreateAttribute("SelectedImageIndex");
                name.Value = node.Name;
                text.Value = node.Text;
                toolTip.Value = node.ToolTipText;
                // A null Tag is stored as an empty string, so on load it comes back as "" rather
                // than null.
                tag.Value = node.Tag == null ? string.Empty : node.Tag.ToString();
                imageIndex.Value = node.ImageIndex.ToString();
                selectedImageIndex.Value = node.SelectedImageIndex.ToString();
                child.Attributes.Append(name);
                child.Attributes.Append(text);
                child.Attributes.Append(toolTip);
                child.Attributes.Append(tag);
                child.Attributes.Append(imageIndex);
                child.Attributes.Append(selectedImageIndex);
                ToXmlElement(doc, child, node);
                root.AppendChild(child);
            }
            doc.AppendChild(root);
            doc.Save(filePath);
        }

        /// <summary>
        /// Works depth-first: each child is appended to its parent element and then its own
        /// children are written beneath it, so the XML nesting matches the tree.
        /// </summary>
        private static void ToXmlElement(XmlDocument doc, XmlElement e, TreeNode tn)
        {
            foreach (TreeNode node in tn.Nodes)
            {
                XmlElement item = doc.CreateElement("Node");
                XmlAttribute name = doc.CreateAttribute("Name");
                XmlAttribute text = doc.CreateAttribute("Text");
                XmlAttribute toolTip = doc.CreateAttribute("ToolTipText");
                XmlAttribute tag = doc.CreateAttribute("Tag");
                XmlAttribute imageIndex = doc.CreateAttribute("ImageIndex");
                XmlAttribute selectedImageIndex = doc.CreateAttribute("SelectedImageIndex");
                name.Value = node.Name;
                text.Value = node.Text;
                toolTip.Value = node.ToolTipText;
                tag.Value = node.Tag == null ? string.Empty : node.Tag.ToString();
                imageIndex.Value = node.ImageIndex.ToString();
                selectedImageIndex.Value = node.SelectedImageIndex.ToString();
                item.Attributes.Append(name);
                item.Attributes.Append(text);
                item.Attributes.Append(toolTip);
                item.Attributes.Append(tag);
                item.Attributes.Append(imageIndex);
                item.Attributes.Append(selectedImageIndex);
                e.AppendChild(item);
                ToXmlElement(doc, item, node);
            }
        }

        public static void LoadFromXml(this TreeView tv, string filePath)
        {
            // The tree is cleared before the file is read, so if Load or a conversion throws, the
            // control is left empty.
            tv.Nodes.Clear();
            XmlDocument doc = new XmlDocument();
            // With no resolver, DTDs and external entities referenced by the file are not fetched.
            doc.XmlResolver = null;
            doc.Load(filePath);
            XmlElement root = doc.DocumentElement;
            List<TreeNode> rootNodes = new List<TreeNode>();
            if (root.HasChildNodes)
            {
                foreach (XmlNode node in root.ChildNodes)
                {
                    TreeNode tn = new TreeNode();
                    // Every child of the root must be an element with all six attributes. A
                    // missing one makes the indexer return null and the Value access throw, and a
                    // non-numeric image index makes Convert.ToInt32 throw.
                    tn.Name = node.Attributes["Name"].Value;
                    tn.Text = node.Attributes["Text"].Value;
                    tn.ToolTipText = node.Attributes["ToolTipText"].Value;
                    tn.Tag = node.Attributes["Tag"].Value;
                    tn.ImageIndex = Convert.ToInt32(node.Attributes["ImageIndex"].Value);
                    tn.SelectedImageIndex = Convert.ToInt32(node.Attributes["SelectedImageIndex"].Value);
                    ToTreeNode(node, tn);
                    rootNodes.Add(tn);
                }
            }
            // Nodes are collected first and added in one batch, then the whole tree is expanded.
            tv.Nodes.AddRange(rootNodes.ToArray());
            tv.ExpandAll();
        }

        /// <summary>
        /// Recursive mirror of ToXmlElement: each child XmlNode becomes a TreeNode whose own
        /// children are built before it is attached to tn.
        /// </summary>
        private static void ToTreeNode(XmlNode xn, TreeNode tn)
        {
            if (xn.HasChildNodes)
            {
                foreach (XmlNode node in xn.ChildNodes)
                {
                    TreeNode childNode = new TreeNode();
                    childNode.Name = node.Attributes["Name"].Value;
                    childNode.Text = node.Attributes["Text"].Value;
                    childNode.ToolTipText = node.Attributes["ToolTipText"].Value;
                    childNode.Tag = node.Attributes["Tag"].Value;
                    childNode.ImageIndex = Convert.ToInt32(node.Attributes["ImageIndex"].Value);
                    childNode.SelectedImageIndex = Convert.ToInt32(node.Attributes["SelectedImageIndex"].Value);
                    ToTreeNode(node, childNode);
                    tn.Nodes.Add(childNode);
                }
            }
        }

        /// <summary>
        /// 根据TreeView中的节点名称获取起子节点
        /// </summary>
        /// <param name="tv">TreeView控件</param>
        /// <param name="nodeName">父节点名称</param>
        /// <returns>返回获取的TreeNodeCollection</returns>
        public static TreeNodeCollection GetChildNodesByNodeName(this TreeView tv, string nodeName)
        {
            // Searches all levels by Name and returns the children of the first match, or null
            // when no node has that name.
            TreeNode[] nodeArray = tv.Nodes.Find(nodeName, true);
            if (nodeArray != null && nodeArray.Length > 0)
            {
                return nodeArray[0].Nodes;
            }
            return null;
        }

        /// <summary>
        /// 根据TreeView中的节点名称获取匹配到的第一个节点
        /// </summary>
        /// <param name="tv">TreeView控件</param>
        /// <param name="nodeName">节点名称</param>
        /// <returns>返回获取的TreeNode</returns>
        public static TreeNode GetFirstNodeByNodeName(this TreeView tv, string nodeName)
        {
            // Returns null when tv is null or nothing matches; otherwise returns the first node
            // found by a search through all levels.
            if (tv != null)
            {
                TreeNode[] nodeArray = tv.Nodes.Find(nodeName, true);
                if (nodeName != null && nodeArray.Length > 0)
                {
                    return nodeArray[0];
                }
            }
            return null;
        }

        /// <summary>
        /// 得到节点的路径，不含根节点(如果传入的节点是根节点，返回空字符串)
        /// </summary>
        /// <param name="tn">TreeNode类型的节点</param>
        /// <returns>字符串</returns>
        public static string GetPathNoRoot(this TreeNode tn)
        {
            // Only forwards to GetPath, so the root's own Tag never appears in the result.
            return GetPath(tn);
        }

        /// <summary>
        /// 得到节点的路径(如果传入的节点是根节点，返回空字符串)
        /// </summary>
        /// <param name="tn">TreeNode类型的节点</param>
        /// <returns>字符串</returns>
        private static string GetPath(TreeNode tn)
        {
            // Walks up to the root's child and joins the Tag text of each level below the root
            // with backslashes. For Root > A (Tag "a") > B (Tag "b"), B gives a\b, A gives a, and
            // Root gives an empty string. Every node between tn and the root's child needs a
            // non-null Tag, since ToString is called on it.
            if (tn != null && tn.Parent != null)
            {
                if (tn.Parent.Parent != null)
                {
                    return GetPath(tn.Parent) + "\\" + tn.Tag.ToString();
                }
                else
                {
                    return tn.Tag.ToString();
                }
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
