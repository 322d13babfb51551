/*
 * Extension helpers treat lists of XmlNode as sets keyed by the Name attribute, and reflection
 * helpers read or write one named property across several objects. NodeEquals is the single
 * equality rule, and ContainsNode, Remove and IntersectNode all go through it, so two different
 * node instances with equal Name values count as the same node. ConvertListFromNodeList copies an
 * XmlNodeList into a List<XmlNode> so those extensions can be applied to it. GetPropertyValue and
 * SetPropertyValue take an array of objects and either report one shared value or apply one value
 * to each object.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System.Windows.Forms;

namespace Zenrolor.Basic
{
    /// <summary>
    /// Xml操作帮助类
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// 判断节点是否相等
        /// </summary>
        /// <param name="node1">要对比节点</param>
        /// <param name="node2">要对比节点</param>
        /// <returns>节点ID是否相等</returns>
        public static bool NodeEquals(this XmlNode node1, XmlNode node2)
        {
            // Name values decide equality only when both nodes carry the attribute; if either
            // lacks it, the check falls back to node1.Equals, which for XmlNode is reference
            // equality.
            if (node1.Attributes["Name"] != null && node2.Attributes["Name"] != null)
            {
                return node1.Attributes["Name"].Value.Equals(node2.Attributes["Name"].Value);
            }
            else
                return node1.Equals(node2);
        }

        /// <summary>
        /// 判断节点是否在List中
        /// </summary>
        /// <param name="nodeList">节点集</param>
        /// <param name="node">需判断的节点</param>
        /// <returns>节点是否存在</returns>
        public static bool ContainsNode(this List<XmlNode> nodeList, XmlNode node)
        {
            // Linear scan that stops at the first node whose Name matches.
            foreach (var item in nodeList)
            {
                if (NodeEquals(item, node))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 从集合中移除节点
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="node"></param>
        public static void Remove(this List<XmlNode> nodeList, XmlNode node)
        {
            foreach (var item in nodeList)
            {
                if (NodeEquals(item, node))
                {
                    // Only the first match is removed, and the break matters because changing the
                    // list inside foreach would make the next iteration throw.
                    nodeList.Remove(item);
                    break;
                }
            }
        }

        /// <summary>
        /// 将一个XML节点类型集合转换为XML节点泛型集合
        /// </summary>
        /// <param name="nodeList">XML节点类型集合</param>
        /// <returns>XML节点泛型集合</returns>
        public static List<XmlNode> ConvertListFromNodeList(XmlNodeList nodeList)
        {
            List<XmlNode> list = new List<XmlNode>();
            foreach (XmlNode item in nodeList)
            {
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// 与另外一个XML节点泛型集合合并的交集
        /// </summary>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        /// <returns></returns>
        public static List<XmlNode> IntersectNode(this List<XmlNode> list1, List<XmlNode> list2)
        {
            // The result keeps list1's order and any duplicates in list1, while list2 is used only
            // for membership by Name.
            List<XmlNode> list = new List<XmlNode>();
            foreach (XmlNode item in list1)
            {
                if (ContainsNode(list2, item))
                {
                    list.Add(item);
                }
            }
            return list;
        }

        public static object GetPropertyValue(object[] comps, string propertyName)
        {
            // An empty string is returned when comps is empty, when any object lacks the property,
            // or when values differ; for example Width 10 and 10 gives 10, while 10 and 20 gives
            // an empty string.
            object propertyValue = string.Empty;
            bool isFirst = true;
            foreach (object comp in comps)
            {
                // The property is looked up on each object's runtime type, so the array may mix
                // types that share the property name.
                PropertyInfo info = comp.GetType().GetProperty(propertyName);
                if (info == null)
                {
                    propertyValue = string.Empty;
                    break;
                }
                if (isFirst)
                {
                    propertyValue = info.GetValue(comp, null);
                    isFirst = false;
                }
                else if (!object.Equals(propertyValue, info.GetValue(comp, null)))
                {
                    propertyValue = string.Empty;
                    break;
                }
            }
            return propertyValue;
        }

        public static void SetPropertyValue(object[] comps, string propertyName, object value)
        {
            foreach (object comp in comps)
            {
                PropertyInfo info = comp.GetType().GetProperty(propertyName);
                // Objects without the property are skipped and the loop goes on, unlike
                // GetPropertyValue, which stops there.
                if (info == null)
                {
                    continue;
                }
                info.SetValue(comp, value, null);
            }
        }
    }
}
