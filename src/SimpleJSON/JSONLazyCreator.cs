namespace SimpleJSON
{
    /// <summary>
    /// Stands for a missing item of its parent: it reads as empty (Value "", Count 0, and further
    /// lookups give more lazy creators), and writing into it first creates the item in the parent,
    /// under its key, or appended when it has none (a missing array item).
    /// </summary>
    public class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node;
        private string m_Key;

        public JSONLazyCreator(JSONNode aNode)
        {
            m_Node = aNode;
            m_Key = null;
        }

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        private void Set(JSONNode aVal)
        {
            if (m_Key == null)
            {
                // An array appends on an out-of-range index.
                m_Node[-1] = aVal;
            }
            else
            {
                m_Node[m_Key] = aVal;
            }
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set
            {
                JSONArray tmp = new JSONArray();
                tmp.Add(null, value);
                Set(tmp);
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set
            {
                JSONClass tmp = new JSONClass();
                tmp[aKey] = value;
                Set(tmp);
            }
        }
    }
}
