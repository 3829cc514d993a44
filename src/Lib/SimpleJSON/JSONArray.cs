/*
 * JSON array node backed by a list. Reads at an out-of-range index or by any string key return a
 * JSONLazyCreator tied to this array instead of throwing. Writes at an out-of-range index or by
 * any key append to the end. Binary serialization writes an array tag byte and the element count,
 * then serializes each child in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lib.SimpleJSON
{
    public class JSONArray : JSONNode, IEnumerable
    {
        private readonly List<JSONNode> m_List = new List<JSONNode>();

        public IEnumerator GetEnumerator()
        {
            foreach (JSONNode N in m_List)
                yield return N;
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                // Negative or past-end reads never throw.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return new JSONLazyCreator(this);
                return m_List[aIndex];
            }
            set
            {
                // Any out-of-range index, including -1 or a far larger one, appends at the end
                // instead of placing the value at that index.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value;
            }
        }

        public override JSONNode this[string aKey]
        {
            // Arrays have no keys, so the key is ignored on both get and set.
            get { return new JSONLazyCreator(this); }
            set { m_List.Add(value); }
        }

        public override int Count
        {
            get { return m_List.Count; }
        }

        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (JSONNode N in m_List)
                    yield return N;
            }
        }

        /// <summary>
        /// The key is discarded and the item is appended.
        /// </summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_List.Count)
                return null;
            JSONNode removed = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return removed;
        }

        /// <summary>
        /// Returns the argument whether or not it was in the list.
        /// </summary>
        public override JSONNode Remove(JSONNode aNode)
        {
            m_List.Remove(aNode);
            return aNode;
        }

        public override string ToString()
        {
            string result = "[ ";
            foreach (JSONNode N in m_List)
            {
                // "[ " is 2 characters, so the separator is added only once the first element has
                // been written.
                if (result.Length > 2)
                    result += ", ";
                result += N.ToString();
            }

            result += " ]";
            return result;
        }

        public override string ToString(string aPrefix)
        {
            string result = "[ ";
            foreach (JSONNode N in m_List)
            {
                if (result.Length > 3)
                    result += ", ";
                result += "\n" + aPrefix + "   ";
                result += N.ToString(aPrefix + "   ");
            }

            result += "\n" + aPrefix + "]";
            return result;
        }

        public override string ToJSON(int prefix)
        {
            // Example: prefix 0 gives 2 spaces; children and the closing bracket share this
            // indent.
            string indent = new string(' ', (prefix + 1) * 2);
            string result = "[ ";
            foreach (JSONNode N in m_List)
            {
                if (result.Length > 3)
                    result += ", ";
                result += "\n" + indent;
                result += N.ToJSON(prefix + 1);
            }

            result += "\n" + indent + "]";
            return result;
        }

        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            aWriter.Write((byte) JSONBinaryTag.Array);
            // BinaryWriter writes the count as a 4-byte little-endian int, so a reader must read
            // the count before the children.
            aWriter.Write(m_List.Count);
            for (int i = 0; i < m_List.Count; i++) m_List[i].Serialize(aWriter);
        }
    }
}
