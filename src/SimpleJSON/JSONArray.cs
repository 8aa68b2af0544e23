/*
 * List-backed JSON array node. Children keep insertion order, and indexing, removal, enumeration,
 * text output and binary serialization all work on that one list. String keys are ignored, so
 * keyed sets and Add append to the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace SimpleJSON
{
    #region JSONNode
    public class JSONArray : JSONNode, IEnumerable
    {
        private List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get
            {
                // Out-of-range reads return a new JSONLazyCreator tied to this array instead of
                // throwing.
                if (aIndex < 0 || aIndex >= m_List.Count) {
                    return new JSONLazyCreator(this);
                }

                return m_List[aIndex];
            }
            set
            {
                // Out-of-range writes append rather than place: setting [5] on a two-item array
                // stores the value at index 2, and -1 appends too.
                if (aIndex < 0 || aIndex >= m_List.Count) {
                    m_List.Add(value);
                }
                else
                {
                    m_List[aIndex] = value;
                }
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this); }
            set {
                m_List.Add(value);
            }
        }

        public override int Count
        {
            get { return m_List.Count; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_List.Count) {
                return null;
            }
            JSONNode tmp = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return tmp;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            // Returns the argument whether or not it was in the list.
            m_List.Remove(aNode);
            return aNode;
        }

        public override IEnumerable<JSONNode> Childs
        {
            get {
                foreach (JSONNode N in m_List) {
                    yield return N;
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (JSONNode N in m_List) {
                yield return N;
            }

        }

        public override string ToString()
        {
            string tmp = "[ ";
            foreach (JSONNode N in m_List)
            {
                // "[ " is two characters, so the separator is added only once an element has been
                // written: children a and b give "[ a, b ]".
                if (tmp.Length > 2) {
                    tmp += ", ";
                }
                tmp += N.ToString();
            }
            tmp += " ]";
            return tmp;
        }

        public override string ToString(string aPrefix)
        {
            string tmp = "[ ";
            foreach (JSONNode N in m_List)
            {
                // The first element adds a newline and indent, so from the second element on, a
                // comma ends the previous line.
                if (tmp.Length > 3) {
                    tmp += ", ";
                }
                tmp += "\n" + aPrefix + "   ";
                tmp += N.ToString(aPrefix + "   ");
            }
            tmp += "\n" + aPrefix + "]";
            return tmp;
        }

        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Array);
            // Layout is the Array tag byte, then the child count as a four-byte int, then each
            // child serialized in order.
            aWriter.Write(m_List.Count);
            for (int i = 0; i < m_List.Count; i++) {
                m_List[i].Serialize(aWriter);
            }
        }
    }
    #endregion
}
