/*
 * Tests XmlHelper's node-list helpers, which treat two nodes as equal when their Name attributes
 * match. It also tests the helpers that read or write one property across several objects at once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Xunit;
using Zenrolor.Basic;

namespace Zenrolor.Basic.Tests
{
    public class XmlHelperTests
    {
        private static List<XmlNode> Nodes(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return XmlHelper.ConvertListFromNodeList(doc.DocumentElement.ChildNodes);
        }

        private static string[] Names(List<XmlNode> nodes)
        {
            // This throws on a node without a Name, so it is used only on lists whose nodes all
            // have one.
            return nodes.Select(n => n.Attributes["Name"].Value).ToArray();
        }

        [Fact]
        public void ComparesListsOfNodesByName()
        {
            List<XmlNode> first = Nodes("<r><n Name=\"a\" /><n Name=\"b\" /><n Name=\"c\" /></r>");
            List<XmlNode> second = Nodes("<r><n Name=\"c\" /><n Name=\"a\" /><n /></r>");
            Assert.True(first[0].NodeEquals(second[1]));
            // A node without a Name does not match a named node, yet it matches itself on the next
            // line.
            Assert.False(first[0].NodeEquals(second[2]));
            Assert.True(second[2].NodeEquals(second[2]));
            Assert.True(first.ContainsNode(second[0]));
            Assert.False(second.ContainsNode(first[1]));
            // The result keeps the order of the first list.
            Assert.Equal(new[] { "a", "c" }, Names(first.IntersectNode(second)));

            // second[1] comes from another document, yet the node named a is removed from first,
            // which shows that removal matches by name.
            XmlHelper.Remove(first, second[1]);
            Assert.Equal(new[] { "b", "c" }, Names(first));
        }

        [Fact]
        public void GetsAndSetsOnePropertyOverSeveralComponents()
        {
            DataSourceItem first = new DataSourceItem { Name = "same", Server = "a" };
            DataSourceItem second = new DataSourceItem { Name = "same", Server = "b" };
            FormInfo form = new FormInfo();
            Assert.Equal("same", XmlHelper.GetPropertyValue(new object[] { first, second }, "Name"));
            // Neither item sets ConnectionTimeout, so both hold 5, and that shared value is
            // returned.
            Assert.Equal(5, XmlHelper.GetPropertyValue(new object[] { first, second }, "ConnectionTimeout"));
            // Server differs between the two items, so the result is the empty string instead of
            // either value.
            Assert.Equal("", XmlHelper.GetPropertyValue(new object[] { first, second }, "Server"));
            Assert.Equal("", XmlHelper.GetPropertyValue(new object[] { first, form }, "Name"));

            // The FormInfo sits between the two data sources, and both data sources are still set.
            XmlHelper.SetPropertyValue(new object[] { first, form, second }, "Server", "c");
            Assert.Equal("c", first.Server);
            Assert.Equal("c", second.Server);
        }
    }
}
