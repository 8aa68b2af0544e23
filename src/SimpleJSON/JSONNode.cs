/*
 * Parses JSON text into a tree of nodes by recursive descent, and escapes strings for writing JSON
 * back out. Parse moves a single index through the text by ref. ParseElement picks a branch by the
 * first character, and the object and array parsers call it again for each item, with EndOfList
 * consuming the commas and closing brackets. Most syntax errors are built by Error, which names
 * the offending character and its position. Leaves keep their raw text, so numbers and literals
 * are never converted; callers read Value and convert it themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Base of every JSON node. Objects parse to JSONClass, arrays to JSONArray, and every other
    /// value (strings, and the text of numbers, true, false and null) to a leaf whose Value is that
    /// text. The base members stand for a node with no children: Count 0, Value "", lookups null.
    /// </summary>
    public abstract class JSONNode
    {
        /// <summary>
        /// Reading a child of a node that has no children gives null, and writing one is dropped;
        /// subclasses that hold children override these.
        /// </summary>
        public virtual JSONNode this[int aIndex]
        {
            get { return null; }
            set { }
        }

        public virtual JSONNode this[string aKey]
        {
            get { return null; }
            set { }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        /// <summary>
        /// JSONLeaf overrides this with its stored text; other nodes without their own override
        /// read as empty.
        /// </summary>
        public virtual string Value
        {
            get { return ""; }
        }

        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        /// <summary>
        /// A null result means nothing was removed, which is every case for a node with no
        /// children.
        /// </summary>
        public virtual JSONNode Remove(string aKey)
        {
            return null;
        }

        public virtual JSONNode Remove(int aIndex)
        {
            return null;
        }

        public virtual JSONNode Remove(JSONNode aNode)
        {
            return null;
        }

        public virtual IEnumerable<JSONNode> Childs
        {
            // yield break gives an empty sequence rather than null, so a foreach over a leaf's
            // Childs runs zero times.
            get { yield break; }
        }

        public override string ToString()
        {
            // Uses an empty prefix; the prefix is what subclasses use to indent nested output.
            return ToString("");
        }

        public virtual string ToString(string aPrefix)
        {
            return "";
        }

        public virtual void Serialize(BinaryWriter aWriter)
        {
        }

        /// <summary>
        /// Escapes a string for use between double quotes in JSON text.
        /// </summary>
        public static string Escape(string aText)
        {
            StringBuilder result = new StringBuilder();
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': result.Append("\\\\"); break;
                    case '"': result.Append("\\\""); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    case '\t': result.Append("\\t"); break;
                    case '\b': result.Append("\\b"); break;
                    case '\f': result.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            result.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            result.Append(c);
                        }
                        break;
                }
            }
            return result.ToString();
        }

        #region Parser
        /// <summary>
        /// Parses JSON text. Malformed text throws an Exception that names the position.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            int index = 0;
            JSONNode node = ParseElement(aJSON, ref index);
            SkipWhitespace(aJSON, ref index);
            // Text after the top-level value is rejected unless it is whitespace, so "1 2" throws
            // at the 2 (position 2).
            if (index < aJSON.Length)
            {
                throw Error(aJSON, index);
            }
            return node;
        }

        private static JSONNode ParseElement(string aJSON, ref int index)
        {
            SkipWhitespace(aJSON, ref index);
            // Empty or whitespace-only input ends up here and throws "unexpected end of text".
            if (index >= aJSON.Length)
            {
                throw Error(aJSON, index);
            }

            switch (aJSON[index])
            {
                case '{':
                    return ParseClass(aJSON, ref index);
                case '[':
                    return ParseArray(aJSON, ref index);
                case '"':
                    return new JSONLeaf(ParseString(aJSON, ref index));
                default:
                    // Anything that does not open an object, array or string is read as a bare
                    // token, and its text is kept unchanged, e.g. 1.5e3 gives a leaf whose Value
                    // is "1.5e3".
                    return new JSONLeaf(ParseToken(aJSON, ref index));
            }
        }

        private static JSONClass ParseClass(string aJSON, ref int index)
        {
            JSONClass node = new JSONClass();
            // Steps past the opening brace; ParseArray does the same for its bracket.
            index++;
            SkipWhitespace(aJSON, ref index);
            // An empty object is handled before the loop because the loop requires a key first.
            if (index < aJSON.Length && aJSON[index] == '}')
            {
                index++;
                return node;
            }

            while (true)
            {
                SkipWhitespace(aJSON, ref index);
                // Keys must be quoted strings. After a comma the loop comes back here, so a
                // trailing comma such as {"a":1,} throws at the '}'.
                if (index >= aJSON.Length || aJSON[index] != '"')
                {
                    throw Error(aJSON, index);
                }
                string key = ParseString(aJSON, ref index);

                SkipWhitespace(aJSON, ref index);
                if (index >= aJSON.Length || aJSON[index] != ':')
                {
                    throw Error(aJSON, index);
                }
                index++;

                // The indexer, not Add, so an empty key is kept as it is.
                node[key] = ParseElement(aJSON, ref index);

                if (EndOfList(aJSON, ref index, '}'))
                {
                    return node;
                }
            }
        }

        private static JSONArray ParseArray(string aJSON, ref int index)
        {
            JSONArray node = new JSONArray();
            index++;
            SkipWhitespace(aJSON, ref index);
            if (index < aJSON.Length && aJSON[index] == ']')
            {
                index++;
                return node;
            }

            while (true)
            {
                // Array items are added with a null key; a trailing comma in [1,] fails in
                // ParseToken, which finds ']' as an empty token.
                node.Add(null, ParseElement(aJSON, ref index));

                if (EndOfList(aJSON, ref index, ']'))
                {
                    return node;
                }
            }
        }

        /// <summary>
        /// After an item: true past the closing bracket, false past a comma, else throws.
        /// </summary>
        private static bool EndOfList(string aJSON, ref int index, char closing)
        {
            SkipWhitespace(aJSON, ref index);
            if (index < aJSON.Length && aJSON[index] == ',')
            {
                index++;
                return false;
            }
            if (index < aJSON.Length && aJSON[index] == closing)
            {
                index++;
                return true;
            }
            throw Error(aJSON, index);
        }

        private static string ParseString(string aJSON, ref int index)
        {
            StringBuilder result = new StringBuilder();
            // Steps past the opening quote. On return, index is just past the closing quote.
            index++;
            while (index < aJSON.Length)
            {
                char c = aJSON[index++];
                if (c == '"')
                {
                    return result.ToString();
                }
                if (c != '\\')
                {
                    result.Append(c);
                    continue;
                }

                // A backslash as the last character leaves the loop and is reported as an
                // unterminated string.
                if (index >= aJSON.Length)
                {
                    break;
                }
                char e = aJSON[index++];
                switch (e)
                {
                    case 'n': result.Append('\n'); break;
                    case 'r': result.Append('\r'); break;
                    case 't': result.Append('\t'); break;
                    case 'b': result.Append('\b'); break;
                    case 'f': result.Append('\f'); break;
                    case 'u':
                        if (index + 4 > aJSON.Length)
                        {
                            throw Error(aJSON, index);
                        }
                        result.Append((char)Convert.ToInt32(aJSON.Substring(index, 4), 16));
                        index += 4;
                        break;
                    default:
                        // \" \\ \/ and any other escaped character stand for themselves.
                        result.Append(e);
                        break;
                }
            }
            throw new Exception("JSON Parse: unterminated string");
        }

        /// <summary>
        /// A bare value (number, true, false, null) is kept as its text.
        /// </summary>
        private static string ParseToken(string aJSON, ref int index)
        {
            int start = index;
            // A token ends at whitespace, at a structural character or at a quote, so true} yields
            // "true" and leaves '}' for EndOfList.
            while (index < aJSON.Length && ",:]}[{\"".IndexOf(aJSON[index]) < 0 && !char.IsWhiteSpace(aJSON[index]))
            {
                index++;
            }
            // A zero-length token means the value begins with a delimiter, e.g. a ',' or ']' where
            // a value is expected.
            if (index == start)
            {
                throw Error(aJSON, index);
            }
            return aJSON.Substring(start, index - start);
        }

        private static void SkipWhitespace(string aJSON, ref int index)
        {
            while (index < aJSON.Length && char.IsWhiteSpace(aJSON[index]))
            {
                index++;
            }
        }

        private static Exception Error(string aJSON, int index)
        {
            if (index >= aJSON.Length)
            {
                return new Exception("JSON Parse: unexpected end of text");
            }
            // The position is the zero-based character index into the text.
            return new Exception("JSON Parse: unexpected '" + aJSON[index] + "' at position " + index);
        }
        #endregion

        /// <summary>
        /// A string, number, true, false or null, held as text.
        /// </summary>
        private class JSONLeaf : JSONNode
        {
            private string m_Value;

            public JSONLeaf(string aValue)
            {
                // Holds the unescaped string content or, for bare values, the token text exactly
                // as it appeared.
                m_Value = aValue;
            }

            public override string Value
            {
                get { return m_Value; }
            }
        }
    }
}
