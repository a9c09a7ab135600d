using System;
using System.Xml;

namespace FuncLib
{
    public static class FLibXML
    {
        /// <summary>
        /// Non-breaking space used in place of "=" inside attribute values, because name=value
        /// pairs are split on every "=". Unescaping is lossy: a real non-breaking space in a value
        /// also comes back as "=".
        /// </summary>
        public const string AttributeValueEscapeSequence = "\u00A0";

        // ------------------------------------------
        // Routine: CheckXPath
        //
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        // Output: Boolean
        // ------------------------------------------
        public static Boolean CheckXPath(ref XmlDocument xDoc, string xPath)
        {
            try
            {
                if (xDoc.DocumentElement.SelectSingleNode(xPath) != null)
                    return true;
                return false;
            }
            catch
            {
                return false;
            }
        }

        // ------------------------------------------
        // Routine: EscapeAttributeValue
        //
        //
        // Input : AttributeValue<string>
        //         
        // Output: String
        // ------------------------------------------
        public static string EscapeAttributeValue(string AttributeValue)
        {
            // Callers must pass values through this before building "name=value" strings for
            // XMLNodeAdd/XMLNodeModify/XMLNodeAttributeModify. Those split on every "=" and keep
            // only the second piece, so "a=b=c" would store just "b".
            return AttributeValue.Replace("=", AttributeValueEscapeSequence);
        }

        // ------------------------------------------
        // Routine: UnEscapeAttributeValue
        //
        //
        // Input : AttributeValue<string>
        //         
        // Output: String
        // ------------------------------------------
        public static string UnEscapeAttributeValue(string AttributeValue)
        {
            return AttributeValue.Replace(AttributeValueEscapeSequence, "=");
        }

        // ------------------------------------------
        // Routine: GetXPath
        //
        //
        // Input : XmlNode
        // Output: String
        // ------------------------------------------
        public static string GetXPath(XmlNode xmlNode)
        {
            if (xmlNode.NodeType == XmlNodeType.Attribute)
            {
                return string.Format("{0}/@{1}", GetXPath(((XmlAttribute)xmlNode).OwnerElement), xmlNode.Name);
            }
            if (xmlNode.ParentNode == null)
            {
                // The document node (no parent) contributes nothing, so paths start with "/".
                return "";
            }
            return string.Format("{0}/node()[{1}]", GetXPath(xmlNode.ParentNode), GetNodePosition(xmlNode));
        }
        /// <summary>
        /// Returns the 1-based index among all child nodes. Throws if the node is not in its
        /// parent's ChildNodes.
        /// </summary>
        private static int GetNodePosition(XmlNode xmlNode)
        {
            int i;
            for (i = 0; i < xmlNode.ParentNode.ChildNodes.Count; i++)
            {
                if (xmlNode.ParentNode.ChildNodes[i] == xmlNode)
                {
                    return i + 1;
                }
            }
            throw new InvalidOperationException("Node not found!");
        }

        // ------------------------------------------
        // Routine: SplitXPath
        //
        // Splits an xpath string into an array of 2 strings
        // of correct xpath syntax of the first attribute found.
        // [0]=Actual Xpath, [1] Attribute Nodes
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        // Output: string[]
        // ------------------------------------------
        public static string[] SplitXPath(ref XmlDocument xDoc, string xpath)
        {
            string[] sOut = null;

            // Make sure attribute has been found in xpath

            if (xpath.IndexOf("=") == -1)
            {
                return sOut;
            }

            // Split xpath using = delimiter

            string[] sXPaths;
            sXPaths = xpath.Split('=');
            if (sXPaths.Length < 2)
            {
                return sOut;
            }

            sOut = new string[2];

            // Build correct xpath and attribute for searching
            Boolean bXPathFound = false;
            int i;

            // Non-short-circuit "&" is harmless here because both operands are plain comparisons.
            for (i = 0; bXPathFound == false & i <= sXPaths.GetUpperBound(0); i++)
            {
                sOut[0] = sOut[0] + sXPaths[i];
                bXPathFound = CheckXPath(ref xDoc, sOut[0]);

                // Add = if not last 
                if (bXPathFound == false & i < (sXPaths.GetUpperBound(0) - 1))
                {
                    sOut[0] = sOut[0] + "=";
                }
            }

            if (bXPathFound == true)
            {

                // Seems xpath has been found
                // Merge all other sections as attribute xpath

                for (int j = i; j <= sXPaths.GetUpperBound(0); j++)
                {
                    sOut[1] = sOut[1] + sXPaths[j];

                    // Add = if not last 
                    if (j < sXPaths.GetUpperBound(0))
                    {
                        sOut[1] = sOut[1] + "=";
                    }

                }

            }

            return sOut;

        }

        // ------------------------------------------
        // Routine: XMLDocumentNew
        //
        // Returns an xml document
        // with a root node - xRootNode
        //
        // Input : xRootNode<string>
        // Output: XmlDocument
        // ------------------------------------------
        public static XmlDocument XMLDocumentNew(string xRootNode)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.AppendChild(xDoc.CreateElement(xRootNode));
                return xDoc;
            }
            catch
            {
                return new XmlDocument();
            }
        }

        // ------------------------------------------
        // Routine: XMLElementAdd 
        //
        // Adds a node, from an xml string, to the xml document
        // at the xpath specified.
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xNodeName<string>
        //         xElement<string>
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLElementAdd(ref XmlDocument xDoc, string xPath, string xNodeName, string xElement)
        {
            try
            {
                XmlElement xNew = null;
                XmlNode xTarget = null;

                // Find xml target
                try
                {
                    xTarget = xDoc.SelectSingleNode(xPath);
                    if (xTarget == null)
                        return false;
                }
                catch
                {
                    return false;
                }

                xNew = xDoc.CreateElement(xNodeName);
                xNew.InnerXml = xElement;
                xTarget.AppendChild(xNew);

                return true;
            }
            catch
            {
                return false;
            }
        }

        // ------------------------------------------
        // Routine: XMLGetAttributes
        //
        // Returns all attributes of a node
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        // Output: XmlAttributeCollection
        // ------------------------------------------
        public static XmlAttributeCollection XMLGetAttributes(ref XmlDocument xDoc, string xPath)
        {
            try
            {
                // The existence check is made from the document, but the select is made from the
                // document element, so a relative path can pass the check and still select null.
                // The resulting NullReferenceException is caught and gives null.
                if (XMLNodeExist(ref xDoc, xPath) == true)
                    return xDoc.DocumentElement.SelectSingleNode(xPath).Attributes;
                return null;
            }
            catch
            {
                return null;
            }
        }

        // ------------------------------------------
        // Routine: XMLGetXmlDocumentFromXmlDocument
        //
        // Imports a node as specified by the xPath into
        // a new XML document. Return XmlDocument
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        // Output: XmlDocument
        // ------------------------------------------
        public static XmlDocument XMLGetXmlDocumentFromXmlDocument(ref XmlDocument xDoc, string xPath)
        {
            try
            {
                if (XMLNodeExist(ref xDoc, xPath) == true)
                {
                    XmlNode xSrc = xDoc.DocumentElement.SelectSingleNode(xPath);
                    XmlDocument xNew = new XmlDocument();
                    // The node is imported and reparsed through OuterXml, so the returned document
                    // is independent of xDoc. Selecting an attribute or text node makes LoadXml
                    // fail, which gives an empty document.
                    xNew.LoadXml(xDoc.ImportNode(xSrc, true).OuterXml);
                    return xNew;
                }
                else
                {
                    return new XmlDocument();
                }
            }
            catch
            {
                return new XmlDocument();
            }
        }

        // ------------------------------------------
        // Routine: XMLNodeAdd 
        //
        // Adds a node to the xml document
        // at the xpath specified
        // Use FLibXMLModes to select.
        //
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xNodeName<string>
        //         xMode As FLibXMLModes
        //  
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLNodeAdd(ref XmlDocument xDoc, string xPath, string xNodeName, FLibXMLModes xMode)
        {
            return XMLNodeAdd(ref xDoc, xPath, xNodeName, string.Empty, new string[0], false, xMode);
        }

        // ------------------------------------------
        // Routine: XMLNodeAdd 
        //
        // Adds a node and an attribute to the xml document
        // at the xpath specified
        // Use FLibXMLModes to select.
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xNodeName<string>
        //         xNodeAttributes<string()>
        //         xMode As FLibXMLModes
        //  
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLNodeAdd(ref XmlDocument xDoc, string xPath, string xNodeName, string[] xNodeAttributes, FLibXMLModes xMode)
        {
            return XMLNodeAdd(ref xDoc, xPath, xNodeName, string.Empty, xNodeAttributes, false, xMode);
        }

        // ------------------------------------------
        // Routine: XMLNodeAdd 
        //
        // Adds a node and an attribute to the xml document
        // at the xpath specified
        // Use FLibXMLModes to select.
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xNodeName<string>
        //         xNodeAttributes<string()>
        //         CData<Boolean>
        //         xMode As FLibXMLModes
        //  
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLNodeAdd(ref XmlDocument xDoc, string xPath, string xNodeName, string[] xNodeAttributes, Boolean CData, FLibXMLModes xMode)
        {
            return XMLNodeAdd(ref xDoc, xPath, xNodeName, string.Empty, xNodeAttributes, CData, xMode);
        }

        // ------------------------------------------
        // Routine: XMLNodeAdd 
        //
        // Adds a node and content to the xml document
        // at the xpath specified
        // Use FLibXMLModes to select.
        //
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xNodeName<string>
        //         xNodeValue<string>
        //         xMode As FLibXMLModes
        //  
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLNodeAdd(ref XmlDocument xDoc, string xPath, string xNodeName, string xNodeValue, FLibXMLModes xMode)
        {
            return XMLNodeAdd(ref xDoc, xPath, xNodeName, xNodeValue, new string[0], false, xMode);
        }

        // ------------------------------------------
        // Routine: XMLNodeAdd 
        //
        // Adds a node and content to the xml document
        // at the xpath specified
        // Use FLibXMLModes to select.
        //
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xNodeName<string>
        //         xNodeValue<string>
        //         CData<Boolean>
        //         xMode As FLibXMLModes
        //  
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLNodeAdd(ref XmlDocument xDoc, string xPath, string xNodeName, string xNodeValue, Boolean CData, FLibXMLModes xMode)
        {
            return XMLNodeAdd(ref xDoc, xPath, xNodeName, xNodeValue, new string[0], CData, xMode);
        }

        // ------------------------------------------
        // Routine: XMLNodeAdd 
        //
        // Adds a node and content to the xml document
        // at the xpath specified
        // Use FLibXMLModes to select.
        //
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xNodeName<string>
        //         xNodeValue<string>
        //         xNodeAttributes<string()>
        //         CData<Boolean>
        //         xMode As FLibXMLModes
        //  
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLNodeAdd(ref XmlDocument xDoc, string xPath, string xNodeName, string xNodeValue, string[] xNodeAttributes, Boolean CData, FLibXMLModes xMode)
        {
            try
            {
                XmlElement xNew = null;
                XmlNode xTarget = null;
                char[] aDelim = "=".ToCharArray();

                // Find xml target
                try
                {
                    xTarget = xDoc.SelectSingleNode(xPath);
                    if (xTarget == null)
                        return false;
                }
                catch
                {
                    return false;
                }

                // Create the new node with content

                aDelim = "=".ToCharArray();
                xNew = xDoc.CreateElement(xNodeName);
                if (CData == false)
                {
                    // Plain content is unescaped here. CDATA content is unescaped below, after
                    // attaching.
                    xNew.InnerText = UnEscapeAttributeValue(xNodeValue);
                }


                // Set any attribute(s) with value(s)

                if (xNodeAttributes != null)
                {
                    for (int i = 0; i <= xNodeAttributes.GetUpperBound(0); i++)
                    {

                        // Split attribute from value
                        string[] aAttr;
                        aAttr = xNodeAttributes[i].Split(aDelim);

                        XmlAttribute attr = xDoc.CreateAttribute(aAttr[0]);
                        attr.Value = UnEscapeAttributeValue(aAttr[1]);
                        xNew.Attributes.Append(attr);

                    }
                }

                // Attach node to target xpath

                switch (xMode)
                {
                    // InsertBefore/InsertAfter need a parent. Targeting the document element,
                    // whose parent is the document, throws because a document can have only one
                    // root, so false is returned.
                    case FLibXMLModes.InsertBefore:
                        xTarget.ParentNode.InsertBefore(xNew, xTarget);
                        break;

                    case FLibXMLModes.Append:
                        xTarget.AppendChild(xNew);
                        break;

                    case FLibXMLModes.InsertAfter:
                        xTarget.ParentNode.InsertAfter(xNew, xTarget);
                        break;
                }

                // If cdata, load content
                if (CData == true)
                {
                    xNew.AppendChild(xDoc.CreateCDataSection(UnEscapeAttributeValue(xNodeValue)));
                }

                // If content is empty, give it a closing tag
                if (xNodeValue.Trim().Length == 0)
                {
                    // Blank content forces a self-closing tag. For CDATA this also removes the
                    // CDATA section appended just above, so whitespace-only CDATA is dropped.
                    xNew.IsEmpty = true;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        // ------------------------------------------
        // Routine: XMLNodeModify
        //
        // Modifies/adds attribute value pair to a node specified
        // as a xpath. xNodeAttributes() is of the format:
        // name=value, name=value etc.
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xNodeAttributes<string()>
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLNodeModify(ref XmlDocument xDoc, string xPath, string[] xNodeAttributes)
        {
            return XMLNodeModify(ref xDoc, xPath, string.Empty, xNodeAttributes, false);
        }

        // ------------------------------------------
        // Routine: XMLNodeModify
        //
        // Modifies/adds attribute value pair to a node specified
        // as a xpath. xNodeAttributes() is of the format:
        // name=value, name=value etc.
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xNodeAttributes<string()>
        //         CData<Boolean>
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLNodeModify(ref XmlDocument xDoc, string xPath, string[] xNodeAttributes, Boolean CData)
        {
            return XMLNodeModify(ref xDoc, xPath, string.Empty, xNodeAttributes, CData);
        }

        // ------------------------------------------
        // Routine: XMLNodeModify
        //
        // Modifies the content of a node as specified by xpath
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xNodeValue<string> 
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLNodeModify(ref XmlDocument xDoc, string xPath, string xNodeValue)
        {
            return XMLNodeModify(ref xDoc, xPath, xNodeValue, new string[0], false);
        }

        // ------------------------------------------
        // Routine: XMLNodeModify
        //
        // Modifies the content of a node as specified by xpath
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xNodeValue<string> 
        //         CData<Boolean> 
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLNodeModify(ref XmlDocument xDoc, string xPath, string xNodeValue, Boolean CData)
        {
            return XMLNodeModify(ref xDoc, xPath, xNodeValue, new string[0], CData);
        }

        // ------------------------------------------
        // Routine: XMLNodeModify
        //
        // Modifies/adds content of a node and adds attribute
        // value pairs to a node specified as a xpath.
        // xNodeAttributes() is of the format:
        // name=value, name=value etc.
        //
        //     
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xNodeValue<string>
        //         xNodeAttributes<string()>
        //         CData<Boolean>
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLNodeModify(ref XmlDocument xDoc, string xPath, string xNodeValue, string[] xNodeAttributes, Boolean CData)
        {
            try
            {
                XmlNode xEdit = null;
                char[] aDelim = "=".ToCharArray();

                // If node not there, return false            

                if (XMLNodeExist(ref xDoc, xPath) == false)
                {
                    return false;
                }

                // Select the xml node

                try
                {
                    xEdit = xDoc.SelectSingleNode(xPath);
                    if (xEdit == null)
                        return false;
                }
                catch
                {
                    return false;
                }


                // Set the content

                aDelim = "=".ToCharArray();
                if (CData == false)
                {

                    // An empty value with no attributes to set is applied by removing the node and
                    // appending a fresh empty element with the same name at the end of the parent.
                    // Its attributes, children and position are lost. The path is then reselected,
                    // so a positional path may now resolve to a different node. With attributes
                    // given, the node keeps its content and only its attributes change below.
                    if (string.IsNullOrEmpty(xNodeValue) && (xNodeAttributes == null || xNodeAttributes.Length == 0))
                    {
                        // Handle empty nodes

                        try
                        {
                            XmlNode xExist = xDoc.SelectSingleNode(xPath);
                            XmlNode xParent = xExist.ParentNode;
                            xParent.RemoveChild(xExist);
                            xParent.AppendChild(xDoc.CreateElement(xExist.Name));
                            xEdit = xDoc.SelectSingleNode(xPath);
                        }
                        catch
                        {
                            return false;
                        }
                    }
                    else if (!string.IsNullOrEmpty(xNodeValue))
                    {

                        xEdit.InnerText = xNodeValue;

                    }

                }

                // Set attribute(s)

                if (xNodeAttributes == null == false && xNodeAttributes.Length > 0)
                {

                    // Clear old attributes

                    xEdit.Attributes.RemoveAll();

                    // Set the attributes

                    for (int i = 0; i <= xNodeAttributes.GetUpperBound(0); i++)
                    {
                        string[] aAttr;
                        aAttr = xNodeAttributes[i].Split(aDelim);

                        XmlAttribute attr = xDoc.CreateAttribute(aAttr[0]);
                        attr.Value = UnEscapeAttributeValue(aAttr[1]);
                        xEdit.Attributes.Append(attr);
                    }
                }

                // With attributes only, the content stays; else it is replaced with the CDATA Section
                if (CData == true && (!string.IsNullOrEmpty(xNodeValue) || xNodeAttributes == null || xNodeAttributes.Length == 0))
                {
                    xEdit.InnerXml = string.Empty;
                    xEdit.AppendChild(xDoc.CreateCDataSection(xNodeValue));
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        // ------------------------------------------
        // Routine: XMLNodeAttributeAdd
        //
        // Add aditional attributes to a node - without
        // first removing the existing attributes.      
        //
        // NOTE : Attributes arrive as XmlAttribute objects 
        // and are copied onto the node as new attributes
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xNodeAttributes<XmlAttributeCollection>
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLNodeAttributeAdd(ref XmlDocument xDoc, string xPath, XmlAttributeCollection xNodeAttributes)
        {
            try
            {
                XmlNode xEdit = null;

                // If node not there, return false            

                if (XMLNodeExist(ref xDoc, xPath) == false)
                {
                    return false;
                }

                // Select the xml node

                try
                {
                    xEdit = xDoc.SelectSingleNode(xPath);
                    if (xEdit == null)
                        return false;
                }
                catch
                {
                    return false;
                }

                // Set attribute(s)

                if (xNodeAttributes != null && xNodeAttributes.Count > 0)
                {
                    foreach (XmlAttribute attr in xNodeAttributes)
                    {
                        // Clone the node...
                        XmlNode nodeclone = attr.Clone();
                        // make a new one...
                        XmlAttribute attrnew = xDoc.CreateAttribute(nodeclone.Name);
                        attrnew.Value = nodeclone.Value;
                        xEdit.Attributes.Append(attrnew);
                    }

                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        // ------------------------------------------
        // Routine: XMLNodeAttributeModify
        //
        // Modifies/adds attributes of a node as specified by xpath
        //
        // xNodeAttributes() is of the format:
        // name=value, name=value etc.
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xNodeAttributes<string()>
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLNodeAttributeModify(ref XmlDocument xDoc, string xPath, string[] xNodeAttributes)
        {
            try
            {
                XmlNode xEdit = null;
                char[] aDelim = "=".ToCharArray();

                // If node not there, return false            

                if (XMLNodeExist(ref xDoc, xPath) == false)
                {
                    return false;
                }

                // Select the xml node

                try
                {
                    xEdit = xDoc.SelectSingleNode(xPath);
                    if (xEdit == null)
                        return false;
                }
                catch
                {
                    return false;
                }

                // Set attribute(s)

                aDelim = "=".ToCharArray();
                if (xNodeAttributes != null && xNodeAttributes.Length > 0)
                {

                    // Set the attribute i.e. update it if it already exists or add a new one

                    for (int i = 0; i <= xNodeAttributes.GetUpperBound(0); i++)
                    {
                        string[] aAttr;
                        aAttr = xNodeAttributes[i].Split(aDelim);
                        XmlAttribute attr = xDoc.CreateAttribute(aAttr[0]);
                        attr.Value = UnEscapeAttributeValue(aAttr[1]);
                        bool blnFound = false;
                        for (int j = 0; j < xEdit.Attributes.Count; j++)
                        {
                            if (xEdit.Attributes[j].Name == attr.Name)
                            {
                                xEdit.Attributes[j].Value = attr.Value;
                                blnFound = true;
                                break;
                            };
                        }

                        if (blnFound == false)
                        {
                            xEdit.Attributes.Append(attr);
                        }

                    }

                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        // ------------------------------------------
        // Routine: XMLNodeDelete
        //
        // Deletes a node as specified
        // by a valid xpath (content and all).
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xNodeName<string>
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLNodeDelete(ref XmlDocument xDoc, string xPath, string xNodeName)
        {
            try
            {
                XmlNode xParent = null;
                XmlNode xDelNode = null;

                // If node not there, return false            

                try
                {
                    xParent = xDoc.SelectSingleNode(xPath);
                    xDelNode = xParent.SelectSingleNode(xNodeName);
                    if (xParent == null || xDelNode == null)
                        return false;
                }
                catch
                {
                    return false;
                }

                xParent.RemoveChild(xDelNode);

                return true;
            }
            catch
            {
                return false;
            }
        }

        // ------------------------------------------
        // Routine: XMLNodeExist
        //
        // Confirm a node exisits as specified by a valid xpath
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        // Output: Boolean
        // ------------------------------------------
        public static Boolean XMLNodeExist(ref XmlDocument xDoc, string xPath)
        {
            // Return node exists or not
            try
            {
                if (xDoc.SelectSingleNode(xPath) != null)
                    return true;
                return false;
            }
            catch
            {
                return false;
            }
        }

        // ------------------------------------------
        // Routine: XMLNodeGetInnerText
        //
        // Gets the inner text of a node at the xpath specified
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        // Output: String
        // ------------------------------------------
        public static string XMLNodeGetInnerText(ref XmlDocument xDoc, string xPath)
        {
            string sOut = string.Empty;
            try
            {
                // If node not there, return empty string
                if (XMLNodeExist(ref xDoc, xPath) == false)
                {
                    return sOut;
                }
                else
                {
                    return xDoc.SelectSingleNode(xPath).InnerText;
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        // ------------------------------------------
        // Routine: XMLNodeGetAttributeValue
        //
        // Gets the attribute value of a node at the xpath
        // specified
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        //         xAttribute<string>
        // Output: String
        // ------------------------------------------
        public static string XMLNodeGetAttributeValue(ref XmlDocument xDoc, string xPath, string xAttribute)
        {
            string sOut = string.Empty;
            try
            {
                // If node not there, return empty string
                if (XMLNodeExist(ref xDoc, xPath) == false)
                {
                    return sOut;
                }
                else
                {
                    // A missing attribute makes the indexer return null; the
                    // NullReferenceException that follows is caught, so an empty string is
                    // returned, the same as for a missing node.
                    return xDoc.SelectSingleNode(xPath).Attributes[xAttribute].Value;
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        // ------------------------------------------
        // Routine: XMLNodeName
        //
        // Gets the name of a node at the xpath specified
        //
        // Input : xDoc<XmlDocument>
        //         xPath<string>
        // Output: String
        // ------------------------------------------
        public static string XMLNodeName(ref XmlDocument xDoc, string xPath)
        {
            try
            {
                XmlNode xNode = xDoc.SelectSingleNode(xPath);
                if (xNode != null)
                {
                    return xNode.Name;
                }
                else
                {
                    // Null for both a missing node and an invalid XPath.
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
