// Stand-in for SimpleJSON's JSONNode and the pieces of it that the game's own JSONArray (src/Lib/SimpleJSON)
// builds on: the base node with its virtual members, the lazy creator that an absent entry reads as, and the
// binary tags.
using System.Collections.Generic;
using System.IO;

namespace Lib.SimpleJSON
{
    public enum JSONBinaryTag
    {
        Array = 1
    }

    public class JSONNode
    {
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public virtual JSONNode this[string aKey] { get { return null; } set { } }
        public virtual int Count { get { return 0; } }
        public virtual IEnumerable<JSONNode> Children { get { yield break; } }

        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual JSONNode Remove(int aIndex) { return null; }
        public virtual JSONNode Remove(JSONNode aNode) { return aNode; }

        public override string ToString() { return "JSONNode"; }
        public virtual string ToString(string aPrefix) { return "JSONNode"; }
        public virtual string ToJSON(int prefix) { return ""; }
        public virtual void Serialize(BinaryWriter aWriter) { }
    }

    /// <summary>What reading an absent entry gives: an empty node (the node it was read from stays as it is).</summary>
    public class JSONLazyCreator : JSONNode
    {
        public JSONLazyCreator(JSONNode aNode)
        {
        }

        public override string ToString() { return ""; }
        public override string ToString(string aPrefix) { return ""; }
    }
}
