namespace SimpleJSON
{
    /// <summary>
    /// Stands for a missing item of its parent: it reads as empty (Value "", Count 0, and further
    /// lookups give more lazy creators).
    /// </summary>
    public class JSONLazyCreator : JSONNode
    {
        public JSONLazyCreator(JSONNode aNode)
        {
        }

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
        }
    }
}
