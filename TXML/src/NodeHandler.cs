/*
 * Locates, reads, deletes and rewrites XML elements by scanning the raw document text as a string.
 * Each operation first narrows the range to the content of the mnIndex-th master element, or uses
 * the whole text when masterNode is empty. It then finds the snIndex-th sub element in that range
 * through FindNode, which calls GetNextPos for the opening and closing tags. Indexes count from 1.
 * Writing methods take the text by ref and replace it with a new string, and ReplaceNodeContent
 * adds missing elements through AddNode.
 */
using System.Collections.Generic;

namespace TXML
{
    internal class NodeHandler
    {
        //searches for a string in text and returns its position
        private static int GetNextPos(string xmlText, string searchStr, int startPos, int endPos)
        {
            int matches;
            // Only positions holding '<' are tested. On a match the result is the index just after
            // '<', so searching "a>" in "<a>" gives 1. If no matching tag starts before searchEnd,
            // the result is -1.
            int searchEnd = endPos - searchStr.Length + 1;
            for (int j = startPos; j < searchEnd; j++)
            {
                matches = 0;
                if (xmlText[j] == '<')
                {
                    j += 1;
                    while (xmlText[j + matches] == searchStr[matches++])
                    {
                        if (matches == searchStr.Length)
                            return j;
                    }
                    // Moves past the characters already compared, allowing for the loop's own
                    // increment.
                    j += matches-1;
                }
            }
            return -1;
        }

        //Finds the begin and end of a node searched for
        private static void FindNode(out int nBegin, out int nEnd, string xmlText, string node, int index, int startPos, int endPos, bool includeNodes)
        {
            // Appending '>' means a tag matches only when written exactly as <node>, with no
            // attributes and not self-closing.
            string nodeBegin = node + '>';
            int currentIndex = 0;
            nBegin = startPos;

            // Each pass moves past one opening tag, so nBegin ends at the first content character
            // of the index-th one. An index of 0 leaves nBegin at startPos. If a tag is missing,
            // nBegin is -1, which callers test.
            while (currentIndex < index)
            {
                nBegin=GetNextPos(xmlText, nodeBegin, nBegin, endPos);
                if (nBegin != -1)
                {
                    currentIndex++;
                    nBegin += nodeBegin.Length;
                }
                else
                {
                    nEnd = endPos;
                    return;
                }
            }

            string nodeEnd = '/' + nodeBegin;
            nEnd = GetNextPos(xmlText,nodeEnd,nBegin,endPos);
            if (nEnd == -1)
            {
                nEnd = endPos;
                return;
            }
            // GetNextPos pointed one past the closing tag's '<', so stepping back makes nEnd that
            // '<'. For "<a>x</a>", nBegin is 3 and nEnd is 4, which gives the content "x".
            nEnd -= 1;
            if (includeNodes)
            {
                // Widens the range to the whole element: for "<a>x</a>" it becomes 0 to 8.
                nBegin -= nodeBegin.Length + 1;
                nEnd += nodeEnd.Length + 1;
            }
        }

        internal static int FindEndOfRootNode(string xmlText)
        {
            // Returns the index of '<' in the last closing tag, which is where new root children
            // are inserted, or 0 if there is none.
            for (int l = (xmlText.Length - 1); l >= 0; l--)
            {
                if (xmlText[l] == '/')
                {
                    if (xmlText[l - 1] == '<')
                    {
                        return l-1;
                    }
                }
            }
            return 0;
        }

        internal static TXmlReader.ReaderReturnValue GetNodeContent(string xmlText, string masterNode, int mnIndex, string subNode, int snIndex)
        {
            int start;
            int end;
            TXmlReader.ReaderReturnValue returnValue = new TXmlReader.ReaderReturnValue();
            if (masterNode.Length > 0)
            {
                // Limits the sub node search to the master's content. If the closing tag is
                // missing, end is the last index of the text.
                FindNode(out start, out end, xmlText, masterNode, mnIndex, 0, xmlText.Length-1, false);
                if (start == -1)
                {
                    returnValue.foundNode = false;
                    return returnValue;
                }
            }
            else
            {
                start = 0;
                end = xmlText.Length-1;
            }

            int NcBegin;
            int NcEnd;
            FindNode(out NcBegin, out NcEnd, xmlText, subNode, snIndex, start, end, false);
            if (NcBegin == -1)
            {
                returnValue.foundNode = false;
                return returnValue;
            }
            returnValue.foundNode=true;
            returnValue.text = xmlText.Substring(NcBegin, NcEnd - NcBegin);

            return returnValue;
        }

        internal static void DeleteNode(ref string xmlText,string masterNode, int mnIndex, string subNode, int snIndex)
        {
            int start;
            int end;

            if (masterNode.Length > 0)
            {
                FindNode(out start, out end, xmlText, masterNode, mnIndex, 0, xmlText.Length-1, false);
                if (start == -1)
                    return;
            }
            else
            {
                start = 0;
                end = xmlText.Length-1;
            }
            int NodeBegin;
            int NodeEnd;

            FindNode(out NodeBegin, out NodeEnd, xmlText, subNode, snIndex, start, end, true);
            if (NodeBegin == -1)
                return;

            // Walks back to the previous '>' so the whitespace before the element, such as
            // AddNode's newline and tab, is removed with it. The increment keeps that '>'.
            while (NodeBegin >= 0 && xmlText[NodeBegin] != '>')
            {
                NodeBegin--;
            }
            NodeBegin++;

            xmlText = xmlText.Remove(NodeBegin, NodeEnd - NodeBegin);
        }

        internal static void ReplaceNodeContent(ref string xmlText, string masterNode, int mnIndex, string subNode, int snIndex, string newValue)
        {
            int start;
            int end;
            if (masterNode.Length > 0)
            {
                FindNode(out start, out end, xmlText, masterNode, mnIndex, 0, xmlText.Length-1, false);
                if (start == -1)
                {//make new Master Node
                    start = FindEndOfRootNode(xmlText);
                    AddNode(masterNode,start,ref xmlText);
                    // AddNode wrote a newline, a tab, '<', the name and '>', so content starts at
                    // the name length plus 4: "cfg" inserted at 10 gives 17. Because end equals
                    // start, the sub search fails and the sub node is created inside the new
                    // master.
                    start = start + masterNode.Length + 4;
                    
                    end = start;
                }
            }
            else
            {
                start = 0;
                end = FindEndOfRootNode(xmlText);
            }
            int subBegin;
            int subEnd;
            FindNode(out subBegin, out subEnd, xmlText, subNode, snIndex, start, end, false);
            if (subBegin == -1)
            {//make new Sub Node
                // Inserting at end places the new element before the master's closing tag, or
                // before the root's closing tag when there is no master.
                AddNode(subNode, end, ref xmlText);
                subBegin = end + subNode.Length + 4;
                subEnd = subBegin;
            }

            // Old content is removed first, so the value replaces it instead of being put in front
            // of it.
            int length = subEnd - subBegin;
            if (length > 0)
                xmlText = xmlText.Remove(subBegin, length);

            xmlText = xmlText.Insert(subBegin,newValue);
        }

        internal static void AddNode(string name, int pos, ref string xmlText)
        {
            // Every added element goes on its own line with a single tab, whatever its depth.
            xmlText = xmlText.Insert(pos, "\n\t<" + name + "></" + name + '>');
        }
    }
}
