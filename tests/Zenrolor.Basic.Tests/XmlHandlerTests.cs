using System.Xml;
using Xunit;
using Zenrolor.Basic;

namespace Zenrolor.Basic.Tests
{
    public class XmlHandlerTests
    {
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
            Assert.Equal(5, XmlHandler.GetAttributeIntValue(node, "BadTimeout", 5));
            Assert.True(XmlHandler.GetAttributeBoolValue(node, "Enabled", false));
            Assert.True(XmlHandler.GetAttributeBoolValue(node, "Missing", true));
            Assert.True(XmlHandler.GetAttributeBoolValue(node, "BadEnabled", true));
        }
    }
}
