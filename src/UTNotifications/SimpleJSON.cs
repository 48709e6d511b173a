/*
 * Models a JSON tree. JSON.Parse delegates to JSONNode.Parse; JSONArray and JSONClass are the list
 * and string-keyed dictionary containers. Reads that miss return a JSONLazyCreator holding the
 * container instead of failing. Both containers print compact or indented text and write a binary
 * form: a tag byte, an Int32 count, then each child recursively.
 */
namespace UTNotifications
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }

    public class JSONArray : JSONNode, IEnumerable
    {
        private List<JSONNode> m_List = new List<JSONNode>();

        /// <summary>
        /// An out-of-range read returns a placeholder, not an error. An out-of-range write appends,
        /// so arr[Count] = x adds x at the end.
        /// </summary>
        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return new JSONLazyCreator(this);
                return m_List[aIndex];
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value;
            }
        }
        /// <summary>
        /// Arrays ignore string keys: reads give a placeholder and writes append.
        /// </summary>
        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this); }
            set { m_List.Add(value); }
        }
        public override int Count
        {
            get { return m_List.Count; }
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (JSONNode N in m_List)
                    yield return N;
            }
        }

        /// <summary>
        /// The key is discarded; the item is appended.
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
        /// Returns the given node whether or not it was in the list.
        /// </summary>
        public override JSONNode Remove(JSONNode aNode)
        {
            m_List.Remove(aNode);
            return aNode;
        }

        public IEnumerator GetEnumerator()
        {
            foreach (JSONNode N in m_List)
                yield return N;
        }

        public override string ToString()
        {
            string text = "[ ";
            foreach (JSONNode N in m_List)
            {
                // "[ " is 2 characters, so a separator is added only after the first element.
                if (text.Length > 2)
                    text += ", ";
                text += N.ToString();
            }
            return text + " ]";
        }

        public override string ToString(string aPrefix)
        {
            string text = "[ ";
            foreach (JSONNode N in m_List)
            {
                // Each element goes on its own line, indented 3 spaces past aPrefix. With an empty
                // prefix, [1, 2] prints as "[ \n   1, \n   2\n]".
                if (text.Length > 3)
                    text += ", ";
                text += "\n" + aPrefix + "   ";
                text += N.ToString(aPrefix + "   ");
            }
            return text + "\n" + aPrefix + "]";
        }

        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Array);
            aWriter.Write(m_List.Count);
            for (int i = 0; i < m_List.Count; i++)
            {
                m_List[i].Serialize(aWriter);
            }
        }
    }
    // End of JSONArray

    public class JSONClass : JSONNode, IEnumerable
    {
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                if (m_Dict.ContainsKey(aKey))
                    return m_Dict[aKey];
                else
                    return new JSONLazyCreator(this, aKey);
            }
            set
            {
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = value;
                else
                    m_Dict.Add(aKey, value);
            }
        }

        /// <summary>
        /// Index access walks the dictionary with ElementAt, so order follows dictionary
        /// enumeration and cost grows with the index. An out-of-range read returns null, unlike
        /// arrays, and an out-of-range write is ignored.
        /// </summary>
        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return null;
                return m_Dict.ElementAt(aIndex).Value;
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return;
                string key = m_Dict.ElementAt(aIndex).Key;
                m_Dict[key] = value;
            }
        }

        public override int Count
        {
            get { return m_Dict.Count; }
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                    yield return N.Value;
            }
        }

        /// <summary>
        /// A null or empty key gets a fresh GUID string, so the item is still stored under a unique
        /// key.
        /// </summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            if (!string.IsNullOrEmpty(aKey))
            {
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = aItem;
                else
                    m_Dict.Add(aKey, aItem);
            }
            else
                m_Dict.Add(System.Guid.NewGuid().ToString(), aItem);
        }

        /// <summary>
        /// A missing key returns null and changes nothing.
        /// </summary>
        public override JSONNode Remove(string aKey)
        {
            if (!m_Dict.ContainsKey(aKey))
                return null;
            JSONNode removed = m_Dict[aKey];
            m_Dict.Remove(aKey);
            return removed;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Dict.Count)
                return null;
            var item = m_Dict.ElementAt(aIndex);
            m_Dict.Remove(item.Key);
            return item.Value;
        }

        /// <summary>
        /// First throws when no value matches; the catch turns that into null.
        /// </summary>
        public override JSONNode Remove(JSONNode aNode)
        {
            try
            {
                var item = m_Dict.Where(k => k.Value == aNode).First();
                m_Dict.Remove(item.Key);
                return aNode;
            }
            catch
            {
                return null;
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                yield return N;
        }

        public override string ToString()
        {
            // Starts at length 1, so no separator goes before the first pair. Keys pass through
            // JSONNode.Escape.
            string text = "{";
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                if (text.Length > 2)
                    text += ", ";
                text += "\"" + JSONNode.Escape(N.Key) + "\":" + N.Value.ToString();
            }
            return text + "}";
        }

        public override string ToString(string aPrefix)
        {
            string text = "{ ";
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                if (text.Length > 3)
                    text += ", ";
                text += "\n" + aPrefix + "   ";
                text += "\"" + JSONNode.Escape(N.Key) + "\" : " + N.Value.ToString(aPrefix + "   ");
            }
            return text + "\n" + aPrefix + "}";
        }

        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Class);
            aWriter.Write(m_Dict.Count);
            // Each key is written as a length-prefixed BinaryWriter string, followed by its value.
            foreach (string K in m_Dict.Keys)
            {
                aWriter.Write(K);
                m_Dict[K].Serialize(aWriter);
            }
        }
    }
}
