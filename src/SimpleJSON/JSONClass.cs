/*
 * JSON object node that keeps its named child nodes in a dictionary. The string indexer reads or
 * overwrites by key. Reading a missing key returns a JSONLazyCreator bound to this object and that
 * key, not null. Integer indexing and removal by index follow the dictionary's enumeration order.
 * The same order drives text output and binary serialization, which writes a tag, the count, then
 * each key and its child.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SimpleJSON
{
    public class JSONClass : JSONNode, IEnumerable
    {
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public JSONClass()
        {
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                if (this.m_Dict.ContainsKey(aKey))
                {
                    return this.m_Dict[aKey];
                }

                // The getter does not add the key itself; it only hands this object and the key to
                // the lazy creator.
                return new JSONLazyCreator(this, aKey);
            }
            set
            {
                if (this.m_Dict.ContainsKey(aKey))
                    this.m_Dict[aKey] = value;
                else
                    this.m_Dict.Add(aKey, value);
            }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                // An out-of-range index returns null instead of throwing. ElementAt walks the
                // dictionary, so each indexed access is linear in Count.
                if (aIndex < 0 || aIndex >= this.m_Dict.Count)
                    return null;
                return m_Dict.ElementAt(aIndex).Value;
            }
            set
            {
                if (aIndex < 0 || aIndex >= this.m_Dict.Count)
                    return;
                string key = this.m_Dict.ElementAt(aIndex).Key;
                // Replaces the value at that enumerated position and keeps its key.
                this.m_Dict[key] = value;
            }
        }

        public override int Count
        {
            get { return this.m_Dict.Count; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            // A key that is present is overwritten rather than duplicated.
            if (!string.IsNullOrEmpty(aKey))
            {
                if (this.m_Dict.ContainsKey(aKey))
                    this.m_Dict[aKey] = aItem;
                else
                    this.m_Dict.Add(aKey, aItem);
            }
            else
                this.m_Dict.Add(System.Guid.NewGuid().ToString(), aItem);
        }

        public override JSONNode Remove(string aKey)
        {
            // A missing key returns null instead of throwing.
            if (!this.m_Dict.ContainsKey(aKey))
                return null;
            JSONNode tmp = this.m_Dict[aKey];
            this.m_Dict.Remove(aKey);
            return tmp;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= this.m_Dict.Count)
                return null;
            var item = this.m_Dict.ElementAt(aIndex);
            this.m_Dict.Remove(item.Key);
            return item.Value;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            try
            {
                // Compares with the JSONNode == operator. First throws when nothing matches, and
                // the catch turns that into null. Only the first matching entry is removed.
                var item = this.m_Dict.Where(k => k.Value == aNode).First();
                this.m_Dict.Remove(item.Key);
                return aNode;
            }
            catch
            {
                return null;
            }
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                // Yields only the child values, lazily, in dictionary order.
                foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                    yield return N.Value;
            }
        }


        /// <summary>
        /// Enumerates the key-value pairs themselves, unlike Childs.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                yield return N;
        }

        public override string ToString()
        {
            string tmp = "{";
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                // tmp is just "{" (length 1) until the first pair is appended, so no comma is
                // added before the first pair. For example, {"a":1} becomes {"a":1, "b":2}.
                if (tmp.Length > 2)
                    tmp += ", ";
                tmp += "\"" + JSONNode.Escape(N.Key) + "\":" + N.Value.ToString();
            }

            tmp += "}";
            return tmp;
        }

        public override string ToString(string aPrefix)
        {
            string tmp = "{ ";
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                // The text starts as "{ " (length 2), so a comma appears only after an entry. Each
                // entry sits on a new line indented three spaces past aPrefix, and nested nodes
                // receive that deeper prefix.
                if (tmp.Length > 3)
                    tmp += ", ";
                tmp += "\n" + aPrefix + "   ";
                tmp += "\"" + JSONNode.Escape(N.Key) + "\" : " + N.Value.ToString(aPrefix + "   ");
            }

            tmp += "\n" + aPrefix + "}";
            return tmp;
        }

        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Class);
            // The count comes before the pairs so a reader knows how many key and child records
            // follow. BinaryWriter writes each string length-prefixed.
            aWriter.Write(m_Dict.Count);
            foreach (string K in m_Dict.Keys)
            {
                aWriter.Write(K);
                m_Dict[K].Serialize(aWriter);
            }
        }
    }
}
