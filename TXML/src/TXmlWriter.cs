using System;
using System.IO;

namespace TXML
{
    ///<summary>
    ///TXmlWriter Class
    ///</summary>
    public class TXmlWriter
    {
        private string XmlText;
        private string Path;

        ///<summary>
        ///creates a new TXmlWriter Object
        ///</summary>
        ///<param name="directory">Directory of XML File</param>
        ///<param name="xmlFile">XML File to write to</param>
        ///<param name="rootElement">Document type </param>
        public TXmlWriter(string directory, string xmlFile,string rootElement)
        {
            Path = System.IO.Path.Combine(directory, xmlFile);
            Open(rootElement);
        }
        ///<summary>
        ///creates a new TXmlWriter Object
        ///</summary>
        ///<param name="path">physical filename</param>
        ///<param name="rootElement">Document type </param>
        public TXmlWriter(string path, string rootElement)
        {
            Path = path;
            Open(rootElement);
        }

        ///<summary>
        ///creates a new TXmlWriter Object
        ///</summary>
        ///<param name="directory">Directory of XML File</param>
        ///<param name="xmlFile">XML File to write to</param>
        ///<param name="rootElement">Document type </param>
        ///<param name="indentation">How many characters per identation</param>
        public TXmlWriter(string directory, string xmlFile,string rootElement,int indentation)
        {
            Path = System.IO.Path.Combine(directory, xmlFile);
            Open(rootElement);
        }
        ///<summary>
        ///creates a new TXmlWriter Object
        ///</summary>
        ///<param name="path">physical filename</param>
        ///<param name="rootElement">Document type </param>
        ///<param name="indentation">How many characters per identation</param>
        public TXmlWriter(string path, string rootElement, int indentation)
        {
            Path = path;
            Open(rootElement);
        }

        //reads the XML-File
        private void Open(string rootElement)
        {

            if (File.Exists(Path))
            {
                XmlText = TXmlReader.GetXmlText(Path);
            }
            else
            {
                XmlText = @"<?xml version=""1.0"" encoding=""utf-8""?>" + '\n' + '<' + rootElement + '>' + "</" + rootElement + '>';
            }
        }

        ///<summary>
        ///Closes the writer
        ///</summary>
        public void Close()
        {
            StreamWriter sw = new StreamWriter(Path, false);
            sw.Write(XmlText);
            sw.Close();
        }

        public TXmlReader GetTXmlReader()
        {
            return new TXmlReader(ref XmlText);
        }

        ///<summary>
        ///Removes the specified occurrence of a node
        ///Example:
        ///<br/>
        ///<![CDATA[<rootNode><anyNode>1</anyNode><anyNode>2</anyNode><anyNode>3</anyNode></rootNode>]]>
        ///<br/>
        ///after DeleteItem("",1,"anyNode",2) the above XML will look like this:
        ///<br/>
        ///<![CDATA[<rootNode><anyNode>1</anyNode><anyNode>3</anyNode></rootNode>]]>
        ///</summary>
        ///<example>DeleteItem("masterNode", 1, "subNode", 2)</example>
        public void DeleteItem(string masterNode,int mnIndex, string subNode, int snIndex)
        {
            NodeHandler.DeleteNode(ref XmlText,masterNode,mnIndex,subNode,snIndex);
        }

        ///<summary>
        ///Adds an empty node with the specified name to the root node
        ///</summary>
        ///<example>AddEmptyNode("nodeName")</example>
        public void AddEmptyNode(string nodeName)
        {
            NodeHandler.AddNode(nodeName,NodeHandler.FindEndOfRootNode(XmlText),ref XmlText);
        }

        ///<summary>
        ///Writes an Int32 value to a specified node
        ///</summary>
        ///<exception cref="System.NullReferenceException">
        ///masterNode is null
        ///</exception>
        ///<example>WriteInt32("masterNode", "subNode", value);</example>
        public void WriteInt32(string masterNode, string node, int writeValue)
        {
            WriteInt32(masterNode,1, node,1, writeValue);
        }

        ///<summary>
        ///Writes an Int32 value to a specified node
        ///</summary>
        ///<exception cref="System.NullReferenceException">
        ///masterNode is null
        ///</exception>
        ///<example>WriteInt32("masterNode", 1, "subNode", 2, value);</example>
        public void WriteInt32(string masterNode, int mnIndex, string node, int nIndex, int writeValue)
        {
            NodeHandler.ReplaceNodeContent(ref XmlText, masterNode, mnIndex, node, nIndex, writeValue.ToString());
        }




        ///<summary>
        ///Writes a Double value to a specified node
        ///</summary>
        ///<exception cref="System.NullReferenceException">
        ///masterNode is null
        ///</exception>
        ///<example>WriteDouble("masterNode", "subNode", value);</example>
        public void WriteDouble(string masterNode, string node, double writeValue)
        {
            WriteDouble(masterNode, 1, node, 1, writeValue);
        }

        ///<summary>
        ///Writes a Double value to a specified node
        ///</summary>
        ///<exception cref="System.NullReferenceException">
        ///masterNode is null
        ///</exception>
        ///<example>WriteDouble("masterNode", 1, "subNode", 2, value);</example>
        public void WriteDouble(string masterNode, int mnIndex, string node, int nIndex, double writeValue)
        {
            NodeHandler.ReplaceNodeContent(ref XmlText, masterNode, mnIndex, node, nIndex, writeValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }


        ///<summary>
        ///Writes a Boolean value to a specified node
        ///</summary>
        ///<exception cref="System.NullReferenceException">
        ///masterNode is null
        ///</exception>
        ///<example>WriteBoolean("masterNode", "subNode", value);</example>
        public void WriteBoolean(string masterNode, string node, bool writeValue)
        {
            WriteBoolean(masterNode, 1, node, 1, writeValue);
        }

        ///<summary>
        ///Writes a Boolean value to a specified node
        ///</summary>
        ///<exception cref="System.NullReferenceException">
        ///masterNode is null
        ///</exception>
        ///<example>WriteBoolean("masterNode", 1, "subNode", 2, value);</example>
        public void WriteBoolean(string masterNode, int mnIndex, string node, int nIndex, bool writeValue)
        {
            NodeHandler.ReplaceNodeContent(ref XmlText, masterNode, mnIndex, node, nIndex, writeValue.ToString());
        }




        ///<summary>
        ///Writes a string to a specified node
        ///</summary>
        ///<exception cref="System.NullReferenceException">
        ///masterNode is null
        ///</exception>
        ///<example>WriteString("masterNode", "subNode", value);</example>
        public void WriteString(string masterNode, string node, string writeValue)
        {
            WriteString(masterNode, 1, node, 1, writeValue);
        }

        ///<summary>
        ///Writes a string value to a specified node
        ///</summary>
        ///<exception cref="System.NullReferenceException">
        ///masterNode is null
        ///</exception>
        ///<example>WriteString("masterNode", 1, "subNode", 2, value);</example>
        public void WriteString(string masterNode, int mnIndex, string node, int nIndex, string writeValue)
        {
            NodeHandler.ReplaceNodeContent(ref XmlText, masterNode, mnIndex, node, nIndex, writeValue);
        }
    }
}
