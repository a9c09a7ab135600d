/*
 * Exercises the static FLibXML helpers on a small computers document built by Computers. Nodes are
 * added in each FLibXMLModes value, then read by XPath for text, attributes and names, modified
 * and deleted, and their XPaths are built, split and cut. Documents are passed by ref throughout.
 * A path that selects nothing is reported as false, null or an empty string rather than an
 * exception.
 */
using System.Xml;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class XmlTests
    {
        private static XmlDocument Computers()
        {
            XmlDocument document = FLibXML.XMLDocumentNew("computers");
            // Attributes are given as name=value strings. InsertBefore on /computers/computer puts
            // a before b; InsertAfter on computer[2], which is now b, puts c after it, giving a,
            // b, c.
            Assert.True(FLibXML.XMLNodeAdd(ref document, "/computers", "computer", "b", new[] { "name=B", "os=win" }, false, FLibXMLModes.Append));
            Assert.True(FLibXML.XMLNodeAdd(ref document, "/computers/computer", "computer", "a", FLibXMLModes.InsertBefore));
            Assert.True(FLibXML.XMLNodeAdd(ref document, "/computers/computer[2]", "computer", "c", FLibXMLModes.InsertAfter));
            return document;
        }

        [Fact]
        public void NodesAreAddedInEachModeAndQueried()
        {
            XmlDocument document = Computers();
            Assert.Equal("<computers><computer>a</computer><computer name=\"B\" os=\"win\">b</computer><computer>c</computer></computers>", document.OuterXml);
            // XPath positions start at 1, so with three computers [3] exists and [4] does not. A
            // malformed path gives false.
            Assert.True(FLibXML.XMLNodeExist(ref document, "/computers/computer[3]"));
            Assert.False(FLibXML.XMLNodeExist(ref document, "/computers/computer[4]"));
            Assert.False(FLibXML.XMLNodeExist(ref document, "///"));
            Assert.Equal("b", FLibXML.XMLNodeGetInnerText(ref document, "/computers/computer[@name='B']"));
            Assert.Equal(string.Empty, FLibXML.XMLNodeGetInnerText(ref document, "/computers/none"));
            Assert.Equal("win", FLibXML.XMLNodeGetAttributeValue(ref document, "/computers/computer[2]", "os"));
            // A missing attribute gives an empty string. A missing node gives null for both its
            // name and its attribute collection.
            Assert.Equal(string.Empty, FLibXML.XMLNodeGetAttributeValue(ref document, "/computers/computer[1]", "os"));
            Assert.Equal("computer", FLibXML.XMLNodeName(ref document, "/computers/computer[1]"));
            Assert.Null(FLibXML.XMLNodeName(ref document, "/computers/none"));
            Assert.Equal(2, FLibXML.XMLGetAttributes(ref document, "/computers/computer[2]").Count);
            Assert.Null(FLibXML.XMLGetAttributes(ref document, "/computers/none"));
            // Adding under a parent that does not exist returns false.
            Assert.False(FLibXML.XMLNodeAdd(ref document, "/computers/none", "x", FLibXMLModes.Append));
        }

        [Fact]
        public void NodesAndAttributesAreModifiedAndDeleted()
        {
            XmlDocument document = Computers();
            Assert.True(FLibXML.XMLNodeModify(ref document, "/computers/computer[1]", "A"));
            Assert.Equal("A", FLibXML.XMLNodeGetInnerText(ref document, "/computers/computer[1]"));

            // Attributes only: the node keeps its text and its place, the old attributes go.
            Assert.True(FLibXML.XMLNodeModify(ref document, "/computers/computer[2]", new[] { "name=Bee" }));
            Assert.Equal("<computer name=\"Bee\">b</computer>", document.SelectSingleNode("/computers/computer[2]").OuterXml);

            // XMLNodeAttributeModify sets the listed attributes. The value containing = is passed
            // through EscapeAttributeValue and reads back as x=y.
            Assert.True(FLibXML.XMLNodeAttributeModify(ref document, "/computers/computer[2]", new[] { "name=B2", "site=" + FLibXML.EscapeAttributeValue("x=y") }));
            Assert.Equal("B2", FLibXML.XMLNodeGetAttributeValue(ref document, "/computers/computer[2]", "name"));
            Assert.Equal("x=y", FLibXML.XMLNodeGetAttributeValue(ref document, "/computers/computer[2]", "site"));

            // XMLNodeAttributeAdd copies an XmlAttributeCollection from another node, so
            // computer[3] gains both name=B2 and site.
            Assert.True(FLibXML.XMLNodeAttributeAdd(ref document, "/computers/computer[3]", document.SelectSingleNode("/computers/computer[2]").Attributes));
            Assert.Equal("B2", FLibXML.XMLNodeGetAttributeValue(ref document, "/computers/computer[3]", "name"));

            // An empty value alone empties the node, which moves to the end of its parent.
            Assert.True(FLibXML.XMLNodeModify(ref document, "/computers/computer[1]", string.Empty));
            // The emptied node now sits last, so the former [2] and [3] have become [1] and [2],
            // and the empty one is [3].
            Assert.Equal("<computers><computer name=\"B2\" site=\"x=y\">b</computer><computer name=\"B2\" site=\"x=y\">c</computer><computer /></computers>", document.OuterXml);

            // With true the value is stored as literal text: reading it back gives <raw>,
            // unescaped.
            Assert.True(FLibXML.XMLNodeModify(ref document, "/computers/computer[3]", "<raw>", true));
            Assert.Equal("<raw>", FLibXML.XMLNodeGetInnerText(ref document, "/computers/computer[3]"));
            // CDATA replaces the content too.
            Assert.True(FLibXML.XMLNodeModify(ref document, "/computers/computer[3]", "<new>", true));
            // The earlier <raw> content is gone; the node now holds only the CDATA section.
            Assert.Equal("<computer><![CDATA[<new>]]></computer>", document.SelectSingleNode("/computers/computer[3]").OuterXml);
            // Attributes only with CDATA: the content stays.
            Assert.True(FLibXML.XMLNodeModify(ref document, "/computers/computer[3]", new[] { "name=C" }, true));
            Assert.Equal("<computer name=\"C\"><![CDATA[<new>]]></computer>", document.SelectSingleNode("/computers/computer[3]").OuterXml);
            // Modifying a node that does not exist returns false.
            Assert.False(FLibXML.XMLNodeModify(ref document, "/computers/none", "x"));

            // XMLElementAdd parses its third argument as XML, so <size>5</size> becomes a child
            // element rather than text.
            Assert.True(FLibXML.XMLElementAdd(ref document, "/computers", "disk", "<size>5</size>"));
            Assert.Equal("5", FLibXML.XMLNodeGetInnerText(ref document, "/computers/disk/size"));
            // XMLNodeDelete takes the parent path and the child name, and returns false once
            // nothing of that name is left.
            Assert.True(FLibXML.XMLNodeDelete(ref document, "/computers", "disk"));
            Assert.False(FLibXML.XMLNodeDelete(ref document, "/computers", "disk"));
            // A relative parent path, as XMLNodeExist and the others take it.
            Assert.True(FLibXML.XMLNodeExist(ref document, "computers/computer"));
            // The child name may carry a position: computer[3] removes only the third computer.
            Assert.True(FLibXML.XMLNodeDelete(ref document, "computers", "computer[3]"));
            Assert.False(FLibXML.XMLNodeExist(ref document, "/computers/computer[3]"));
        }

        [Fact]
        public void XPathsAreBuiltSplitAndCut()
        {
            XmlDocument document = Computers();
            XmlNode second = document.SelectSingleNode("/computers/computer[2]");
            // GetXPath builds the path from node() positions, not element names, and it selects
            // the same node again. An attribute adds /@name.
            Assert.Equal("/node()[1]/node()[2]", FLibXML.GetXPath(second));
            Assert.Equal("/node()[1]/node()[2]/@os", FLibXML.GetXPath(second.Attributes["os"]));
            Assert.Same(second, document.SelectSingleNode(FLibXML.GetXPath(second)));

            // The = inside the predicate is not a split point; the path is cut at the next =,
            // which leaves new=value as one piece. A path with no trailing = gives null.
            Assert.Equal(new[] { "/computers/computer[@name='B']", "new=value" }, FLibXML.SplitXPath(ref document, "/computers/computer[@name='B']=new=value"));
            Assert.Null(FLibXML.SplitXPath(ref document, "/computers"));
            // CheckXPath takes a bare node name: computer occurs in the document and disk does
            // not.
            Assert.True(FLibXML.CheckXPath(ref document, "computer"));
            Assert.False(FLibXML.CheckXPath(ref document, "disk"));

            // The selected node becomes the root of a new document. A path that selects nothing
            // gives an empty document, not null.
            XmlDocument part = FLibXML.XMLGetXmlDocumentFromXmlDocument(ref document, "/computers/computer[2]");
            Assert.Equal("<computer name=\"B\" os=\"win\">b</computer>", part.OuterXml);
            Assert.Equal(string.Empty, FLibXML.XMLGetXmlDocumentFromXmlDocument(ref document, "/none").OuterXml);

            // Escaping takes the = out of the value, and UnEscapeAttributeValue puts it back.
            Assert.Equal("a=b", FLibXML.UnEscapeAttributeValue(FLibXML.EscapeAttributeValue("a=b")));
            Assert.DoesNotContain("=", FLibXML.EscapeAttributeValue("a=b"));
        }
    }
}
