using System;
using System.IO;

namespace TXML
{
	///<summary>
	///TXmlReader Class
	///</summary>
    public class TXmlReader
    {

        private string XmlText;
        private string Path;

        ///<summary>
        ///creates a new TXmlReader Object
        ///</summary>
        ///<param name="directory">Directory of XML File</param>
        ///<param name="xmlFile">XML File to read from</param>
        public TXmlReader(string directory, string xmlFile)
        {
            Path = System.IO.Path.Combine(directory, xmlFile);
            Open();
        }
        ///<summary>
        ///creates a new TXmlReader Object
        ///</summary>
        ///<param name="path">physical filename</param>
        public TXmlReader(string path)
        {
            Path = path;
            Open();
        }

        ///<summary>
        ///creates a new TXmlReader Object
        ///</summary>
        ///<param name="xmlText">complete text of XML File</param>
        internal TXmlReader(ref string xmlText)
        {
            this.XmlText = xmlText;
        }

        //reads the XML-File
        private void Open()
        {
            if (!File.Exists(Path))
                throw new FileNotFoundException("File could not be found",Path);

            XmlText = GetXmlText();
        }

        ///<summary>
        ///Closes the reader
        ///</summary>
        public void Close()
        {
        }

        ///<summary>
        ///Returns the whole text of the XML file
        ///</summary>
        ///<returns>XML text</returns>
        public string GetXmlText()
        {
            if (XmlText == null)
            {
                StreamReader sr = new StreamReader(Path);
                string xmlText = sr.ReadToEnd();
                sr.Close();
                return xmlText;
            }
            return XmlText;
        }

        internal static string GetXmlText(string path)
        {
            StreamReader sr = new StreamReader(path);
            string xmlText = sr.ReadToEnd();
            sr.Close();
            return xmlText;
        }

        ///<summary>
        ///Returns an Array containing all nodes of the first level
        ///<para/>
        ///Example:
        ///<br/>
        ///<![CDATA[<node1>...</node1><node2>...</node2><node3>...</node3>]]>
        ///<br/>
        ///will return {"node1","node2","node3"}
        ///</summary>
        ///<returns>string containing node names of first level of xml file</returns>
        public string[] GetNodes()
        {
            System.Collections.ArrayList arl = new System.Collections.ArrayList();
            int level = 0;
            for (int ii = 0; ii < XmlText.Length; ii++)
            {
                if (XmlText[ii] == '<' && ii != XmlText.Length - 1 && XmlText[ii + 1] != '?' && XmlText[ii + 1] != '!')
                {
                    {
                        int count = TagLength(ii);
                        if (XmlText[ii + 1] == '/')
                            level--;
                        else if (level++ == 0)
                            arl.Add(TagName(ii, count));
                        if (XmlText[ii + count] == '/')
                            level--;
                        ii += count + 1;
                    }
                }
            }
            return (string[])arl.ToArray(typeof(string));
        }

        //number of characters between the '<' at pos and its '>' (or the end of the text)
        private int TagLength(int pos)
        {
            int count;
            for (count = 0; pos + count + 1 < XmlText.Length && XmlText[pos + count + 1] != '>'; count++)
            {
            }
            return count;
        }

        //name of the tag at pos, without its attributes
        private string TagName(int pos, int count)
        {
            return XmlText.Substring(pos + 1, count).Split(' ', '\t', '\r', '\n', '/')[0];
        }

        ///<summary>
        ///Returns an Array containing the nodes of the first level inside the Root node
        ///<para/>
        ///Example:
        ///<br/>
        ///<![CDATA[<rootNode><node1>...</node1><node2>...</node2><node3>...</node3></rootNode>]]>
        ///<br/>
        ///will return {"node1","node2","node3"}
        ///</summary>
        ///<returns>string containing node names of first level of xml file</returns>
        public string[] GetOCNodes()
        {
            System.Collections.ArrayList arl = new System.Collections.ArrayList();
            int level = 0;
            for (int ii = 0; ii < XmlText.Length; ii++)
            {
                if (XmlText[ii] == '<' && ii != XmlText.Length - 1 && XmlText[ii+1]!= '?' && XmlText[ii + 1] != '!')
                {
                    {
                        int count = TagLength(ii);
                        if (XmlText[ii + 1] == '/')
                            level--;
                        else if (level++ == 1)
                            arl.Add(TagName(ii, count));
                        if (XmlText[ii + count] == '/')
                            level--;
                        ii += count + 1;
                    }
                }
            }
            return (string[])arl.ToArray(typeof(string));
        }

        ///<summary>
        ///Returns the number of nodes in the first level of the XML file
        ///<para/>
        ///Example:
        ///<br/>
        ///<![CDATA[<node1>...</node1><node2>...</node2><node3>...</node3>]]>
        ///<br/>
        ///will return 3
        ///</summary>
        ///<returns>Number of nodes in the first level of the XML-File</returns>
        public int GetNumberOfNodes()
        {
            return GetNodes().Length;
        }

        ///<summary>
        ///Returns the node name of the specified node
        ///<para/>
        ///Example:
        ///<br/>
        ///<![CDATA[<node1>...</node1><node2>...</node2>]]>
        ///<br/>
        ///GetNodeName(2)
        ///<br/>
        ///will return node2
        ///</summary>
        ///<returns>Name of the specified node</returns>
        public string GetNodeName(int index)
        {
            string node = "";
            int nodeCount = 0;
            int level = 0;
            for (int ii = 0; ii < XmlText.Length; ii++)
            {
                if (XmlText[ii] == '<' && ii != XmlText.Length - 1 && XmlText[ii + 1] != '?' && XmlText[ii + 1] != '!')
                {
                    int count = TagLength(ii);
                    if (XmlText[ii + 1] == '/')
                        level--;
                    else if (level++ == 0 && ++nodeCount == index)
                    {
                        node = TagName(ii, count);
                        break;
                    }
                    if (XmlText[ii + count] == '/')
                        level--;
                }
            }
            return node;
        }

        ///<summary>
        ///Returns the content of the first specified node of as Int32
        ///</summary>
        ///<returns>Int32 content of the node</returns>
        ///<exception cref="System.FormatException"><paramref name="node"/> does not represent a number in a valid format.</exception>
        ///<exception cref="System.OverflowException"><paramref name="node"/> represents a number less than <see cref="System.Int32.MinValue" /> or greater than <see cref="System.Int32.MaxValue" />.</exception>
        ///<example>GetInt32(node, 0);</example>
        public int GetInt32(string node, int defaultValue)
        {
            return GetInt32("",1, node,1, defaultValue);
        }

        ///<summary>
        ///Returns the content of the first specified node of as Int32
        ///</summary>
        ///<returns>Int32 content of the node</returns>
        ///<exception cref="System.FormatException"><paramref name="node"/> does not represent a number in a valid format.</exception>
        ///<exception cref="System.OverflowException"><paramref name="node"/> represents a number less than <see cref="System.Int32.MinValue" /> or greater than <see cref="System.Int32.MaxValue" />.</exception>
        ///<example>GetInt32(node, 1, 0);</example>
        public int GetInt32(string node,int nodeIndex, int defaultValue)
        {
            return GetInt32("",1, node,nodeIndex, defaultValue);
        }

        ///<summary>
        ///Returns the content of the first specified node of as Int32
        ///</summary>
        ///<returns>Int32 content of the node</returns>
        ///<exception cref="System.NullReferenceException"><paramref name="masterNode"/> is <see langword="null" />.</exception>
        ///<exception cref="System.FormatException">The node content does not represent a number in a valid format.</exception>
        ///<exception cref="System.OverflowException">The node content represents a number less than <see cref="System.Int32.MinValue" /> or greater than <see cref="System.Int32.MaxValue" />.</exception>
        ///<example>GetInt32("masterNode", "subNode", 0);</example>
        public int GetInt32(string masterNode, string subNode, int defaultValue)
        {
            return GetInt32(masterNode,1, subNode,1, defaultValue);
        }

        ///<summary>
        ///Returns the content of the specified node of as Int32
        ///</summary>
        ///<returns>Int32 content of the node</returns>
        ///<exception cref="System.NullReferenceException"><paramref name="masterNode"/> is <see langword="null" />.</exception>
        ///<exception cref="System.FormatException">The node content does not represent a number in a valid format.</exception>
        ///<exception cref="System.OverflowException">The node content represents a number less than <see cref="System.Int32.MinValue" /> or greater than <see cref="System.Int32.MaxValue" />.</exception>
        ///<example>GetInt32("masterNode", 2, "subNode", 3, 0);</example>
        public int GetInt32(string masterNode, int masterNodeIndex, string subNode, int subNodeIndex, int defaultValue)
        {
            TXmlReader.ReaderReturnValue rrv=NodeHandler.GetNodeContent(XmlText ,masterNode, masterNodeIndex, subNode, subNodeIndex);
            if (rrv.foundNode)
                 return Convert.ToInt32(rrv.text);
            return defaultValue;
        }





        ///<summary>
        ///Returns the content of the first specified node of as Double
        ///</summary>
        ///<returns>Double content of the node</returns>
        ///<exception cref="System.FormatException"><paramref name="node"/> does not represent a number in a valid format.</exception>
        ///<exception cref="System.OverflowException"><paramref name="node"/> represents a number less than <see cref="System.Double.MinValue" /> or greater than <see cref="System.Double.MaxValue" />.</exception>
        ///<example>GetDouble(node, 0);</example>
        public double GetDouble(string node, double defaultValue)
        {
            return GetDouble("", 1, node, 1, defaultValue);
        }

        ///<summary>
        ///Returns the content of the first specified node of as Double
        ///</summary>
        ///<returns>Double content of the node</returns>
        ///<exception cref="System.FormatException"><paramref name="node"/> does not represent a number in a valid format.</exception>
        ///<exception cref="System.OverflowException"><paramref name="node"/> represents a number less than <see cref="System.Double.MinValue" /> or greater than <see cref="System.Double.MaxValue" />.</exception>
        ///<example>GetDouble(node, 1, 0);</example>
        public double GetDouble(string node, int nodeIndex, double defaultValue)
        {
            return GetDouble("", 1, node, nodeIndex, defaultValue);
        }

        ///<summary>
        ///Returns the content of the first specified node of as Double
        ///</summary>
        ///<returns>Double content of the node</returns>
        ///<exception cref="System.NullReferenceException"><paramref name="masterNode"/> is <see langword="null" />.</exception>
        ///<exception cref="System.FormatException">The node content does not represent a number in a valid format.</exception>
        ///<exception cref="System.OverflowException">The node content represents a number less than <see cref="System.Double.MinValue" /> or greater than <see cref="System.Double.MaxValue" />.</exception>
        ///<example>GetDouble("masterNode", "subNode", 0);</example>
        public double GetDouble(string masterNode, string subNode, double defaultValue)
        {
            return GetDouble(masterNode, 1, subNode, 1, defaultValue);
        }

        ///<summary>
        ///Returns the content of the specified node of as Double
        ///</summary>
        ///<returns>Double content of the node</returns>
        ///<exception cref="System.NullReferenceException"><paramref name="masterNode"/> is <see langword="null" />.</exception>
        ///<exception cref="System.FormatException">The node content does not represent a number in a valid format.</exception>
        ///<exception cref="System.OverflowException">The node content represents a number less than <see cref="System.Double.MinValue" /> or greater than <see cref="System.Double.MaxValue" />.</exception>
        ///<example>GetDouble("masterNode", 2, "subNode", 3, 0);</example>
        public double GetDouble(string masterNode, int masterNodeIndex, string subNode, int subNodeIndex, double defaultValue)
        {
            TXmlReader.ReaderReturnValue rrv = NodeHandler.GetNodeContent(XmlText, masterNode, masterNodeIndex, subNode, subNodeIndex);
            if (rrv.foundNode)
                return Convert.ToDouble(rrv.text, System.Globalization.CultureInfo.InvariantCulture);
            return defaultValue;
        }

        ///<summary>
        ///Returns the content of the first specified node of as Boolean
        ///</summary>
        ///<returns>Boolean content of the node</returns>
        ///<exception cref="System.FormatException"><paramref name="node"/> does not contain a valid Boolean value.</exception>
        ///<example>GetBoolean(node, false);</example>
        public bool GetBoolean(string node, bool defaultValue)
        {
            return GetBoolean("", 1, node, 1, defaultValue);
        }

        ///<summary>
        ///Returns the content of the first specified node of as Boolean
        ///</summary>
        ///<returns>Boolean content of the node</returns>
        ///<exception cref="System.FormatException"><paramref name="node"/> does not contain a valid Boolean value.</exception>
        ///<example>GetBoolean(node, 1, false);</example>
        public bool GetBoolean(string node, int nodeIndex, bool defaultValue)
        {
            return GetBoolean("", 1, node, nodeIndex, defaultValue);
        }

        ///<summary>
        ///Returns the content of the first specified node of as Boolean
        ///</summary>
        ///<returns>Boolean content of the node</returns>
        ///<exception cref="System.NullReferenceException"><paramref name="masterNode"/> is <see langword="null" />.</exception>
        ///<exception cref="System.FormatException">The node content is not a valid Boolean value.</exception>
        ///<example>GetBoolean("masterNode", "subNode", false);</example>
        public bool GetBoolean(string masterNode, string subNode, bool defaultValue)
        {
            return GetBoolean(masterNode, 1, subNode, 1, defaultValue);
        }

        ///<summary>
        ///Returns the content of the specified node of as Boolean
        ///</summary>
        ///<returns>Boolean content of the node</returns>
        ///<exception cref="System.NullReferenceException"><paramref name="masterNode"/> is <see langword="null" />.</exception>
        ///<exception cref="System.FormatException">The node content is not a valid Boolean value.</exception>
        ///<example>GetBoolean("masterNode", 2, "subNode", 3, false);</example>
        public bool GetBoolean(string masterNode, int masterNodeIndex, string subNode, int subNodeIndex, bool defaultValue)
        {
            TXmlReader.ReaderReturnValue rrv = NodeHandler.GetNodeContent(XmlText, masterNode, masterNodeIndex, subNode, subNodeIndex);
            if (rrv.foundNode)
                return Convert.ToBoolean(rrv.text);
            return defaultValue;
        }

        ///<summary>
        ///Returns the content of the first specified node as a String
        ///</summary>
        ///<returns>String content of the node</returns>
        ///<example>GetString(node, "default Value");</example>
        public string GetString(string node, string defaultValue)
        {
            return GetString("",1, node,1, defaultValue);
        }

        ///<summary>
        ///Returns the content of the first specified node as a String
        ///</summary>
        ///<returns>String content of the node</returns>
        ///<example>GetString(node, 1, "default Value");</example>
        public string GetString(string node, int nodeIndex, string defaultValue)
        {
            return GetString("",1, node,nodeIndex, defaultValue);
        }

        ///<summary>
        ///Returns the content of the first specified node as a String
        ///</summary>
        ///<returns>String content of the node</returns>
        ///<example>GetString("masterNode", "subNode", "default Value");</example>
        public string GetString(string masterNode, string subNode, string defaultValue)
        {
            return GetString(masterNode,1, subNode,1, defaultValue);
        }

        ///<summary>
        ///Returns the content of the specified node as a String
        ///</summary>
        ///<returns>String content of the node</returns>
        ///<example>GetString("masterNode",2, "subNode",3, "default Value");</example>
        public string GetString(string masterNode, int masterNodeIndex, string subNode, int subNodeIndex, string defaultValue)
        {
            TXmlReader.ReaderReturnValue rrv = NodeHandler.GetNodeContent(XmlText, masterNode, masterNodeIndex, subNode, subNodeIndex);
            if (rrv.foundNode)
                return rrv.text;
            return defaultValue;
        }

        internal class ReaderReturnValue
        {
            public string text;
            public bool foundNode;
        }
    }
}
