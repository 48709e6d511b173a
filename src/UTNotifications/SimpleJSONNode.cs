/*
 * The base of the JSON tree in SimpleJSON.cs, its value leaf and its placeholder. JSONNode.Parse
 * reads objects, arrays, strings (with the escapes \" \\ \/ \b \f \n \r \t \uXXXX), numbers,
 * true, false and null, and throws FormatException on malformed text. A JSONData leaf keeps its
 * text and whether it was a string, so strings print quoted and numbers and literals print bare.
 * A JSONLazyCreator stands for a missing child: it reads as empty (and equals null), and writing
 * to it creates the child in its container.
 */
namespace UTNotifications
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Serialize writes one of these values as a single byte ahead of a node's payload, so the
    /// numbers fix the binary layout; in this code only Value (3) is written, by JSONData and
    /// JSONLazyCreator.
    /// </summary>
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
    }

    /// <summary>
    /// Every member here is a default for a node without children: indexers give null, writes and
    /// Add are dropped, Value is empty and Count is 0, so reading or writing through a leaf never
    /// throws.
    /// </summary>
    public abstract class JSONNode
    {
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

        public virtual string Value
        {
            get { return ""; }
            set { }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual IEnumerable<JSONNode> Childs
        {
            get { yield break; }
        }

        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        /// <summary>
        /// A null key means "no name"; a JSONLazyCreator receiving it creates an array rather than
        /// an object.
        /// </summary>
        public void Add(JSONNode aItem)
        {
            Add(null, aItem);
        }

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

        /// <summary>
        /// The prefix is ignored here, so a node without its own override prints the same as
        /// ToString().
        /// </summary>
        public virtual string ToString(string aPrefix)
        {
            return ToString();
        }

        public abstract void Serialize(System.IO.BinaryWriter aWriter);

        /// <summary>
        /// Stores a number or literal as this node's value (written without quotes).
        /// </summary>
        protected virtual void SetLiteral(string aText)
        {
            // Nodes that do not override this fall back to the Value setter; JSONData and
            // JSONLazyCreator override it so numbers and literals keep printing without quotes.
            Value = aText;
        }

        public int AsInt
        {
            get
            {
                int v;
                // Text that is not a plain integer reads as 0: "12" gives 12, while "12.5", "" and
                // "3000000000" (overflow) all give 0, since NumberStyles.Integer allows no decimal
                // point.
                return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
            }
            set { SetLiteral(value.ToString(CultureInfo.InvariantCulture)); }
        }

        public float AsFloat
        {
            get
            {
                float v;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
            }
            // The "R" format round-trips, so parsing the text back yields the same float; the
            // invariant culture keeps '.' as the decimal separator whatever the device locale.
            set { SetLiteral(value.ToString("R", CultureInfo.InvariantCulture)); }
        }

        public double AsDouble
        {
            get
            {
                double v;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
            }
            set { SetLiteral(value.ToString("R", CultureInfo.InvariantCulture)); }
        }

        public bool AsBool
        {
            get
            {
                bool v;
                // bool.TryParse ignores case, so "true" and "True" both read true; anything else,
                // including "1" and "", reads false.
                return bool.TryParse(Value, out v) && v;
            }
            // Lowercase text is written explicitly because bool.ToString would give "True", which
            // is not a JSON literal.
            set { SetLiteral(value ? "true" : "false"); }
        }

        public virtual JSONArray AsArray
        {
            // A plain cast, so any node that is not an array gives null; JSONLazyCreator overrides
            // this to create the array instead.
            get { return this as JSONArray; }
        }

        public virtual JSONClass AsObject
        {
            get { return this as JSONClass; }
        }

        public static implicit operator JSONNode(string s)
        {
            // The text is stored as a string leaf, so node["k"] = "5" prints with quotes, while
            // node["k"].AsInt = 5 prints bare.
            return new JSONData(s);
        }

        public static implicit operator string(JSONNode d)
        {
            // This goes through the overloaded == below, so a placeholder converts to null, not to
            // its empty Value.
            return d == null ? null : d.Value;
        }

        /// <summary>
        /// The overload is chosen at compile time for a JSONNode on the left, so node == null is
        /// true both for a real null and for a placeholder; every other pair compares by reference,
        /// so two leaves holding the same text are unequal.
        /// </summary>
        public static bool operator ==(JSONNode a, object b)
        {
            // A placeholder for a missing child counts as null.
            if (b == null && a is JSONLazyCreator)
                return true;
            // The cast to object makes this comparison use reference equality instead of calling
            // this operator again.
            if ((object)a == null && b is JSONLazyCreator)
                return true;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // Equals follows the operator, so placeholder.Equals(null) is true, while GetHashCode
            // stays reference-based.
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static string Escape(string aText)
        {
            var result = new StringBuilder(aText.Length);
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '"': result.Append("\\\""); break;
                    case '\\': result.Append("\\\\"); break;
                    case '\b': result.Append("\\b"); break;
                    case '\f': result.Append("\\f"); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    case '\t': result.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            result.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            result.Append(c);
                        break;
                }
            }
            return result.ToString();
        }

        public static JSONNode Parse(string aJSON)
        {
            int pos = 0;
            // After the root value only whitespace may follow: for "1 2" the number ends at 1,
            // whitespace is skipped to 2, and the leftover '2' throws.
            JSONNode node = ParseValue(aJSON, ref pos);
            SkipWhiteSpace(aJSON, ref pos);
            if (pos < aJSON.Length)
                throw Error("unexpected '" + aJSON[pos] + "'", pos);
            return node;
        }

        private static FormatException Error(string aMessage, int aPos)
        {
            return new FormatException("JSON Parse: " + aMessage + " at " + aPos);
        }

        private static void SkipWhiteSpace(string aJSON, ref int aPos)
        {
            // Only the four whitespace characters JSON allows are skipped; any other space
            // character is a parse error.
            while (aPos < aJSON.Length && (aJSON[aPos] == ' ' || aJSON[aPos] == '\t' || aJSON[aPos] == '\n' || aJSON[aPos] == '\r'))
                aPos++;
        }

        private static void Expect(string aJSON, ref int aPos, char aChar)
        {
            SkipWhiteSpace(aJSON, ref aPos);
            if (aPos >= aJSON.Length)
                throw Error("'" + aChar + "' expected, end of text found", aPos);
            if (aJSON[aPos] != aChar)
                throw Error("'" + aChar + "' expected, '" + aJSON[aPos] + "' found", aPos);
            aPos++;
        }

        private static JSONNode ParseValue(string aJSON, ref int aPos)
        {
            SkipWhiteSpace(aJSON, ref aPos);
            if (aPos >= aJSON.Length)
                throw Error("value expected, end of text found", aPos);

            char c = aJSON[aPos];
            if (c == '{')
                return ParseObject(aJSON, ref aPos);
            if (c == '[')
                return ParseArray(aJSON, ref aPos);
            if (c == '"')
                return new JSONData(ParseString(aJSON, ref aPos));
            // A value may start only with '-' or a digit to be read as a number; a leading '+' or
            // '.' falls through to the literal check and throws.
            if (c == '-' || (c >= '0' && c <= '9'))
                return ParseNumber(aJSON, ref aPos);
            foreach (string literal in new[] { "true", "false", "null" })
            {
                // This matches the literal as a prefix, so for "trueX" it consumes "true" and the
                // leftover 'X' is rejected by the caller.
                if (string.CompareOrdinal(aJSON, aPos, literal, 0, literal.Length) == 0)
                {
                    aPos += literal.Length;
                    // null becomes a leaf holding the text "null", not a C# null, so node == null
                    // is false for it and its Value is "null".
                    return JSONData.Literal(literal);
                }
            }
            throw Error("unexpected '" + c + "'", aPos);
        }

        private static JSONClass ParseObject(string aJSON, ref int aPos)
        {
            var result = new JSONClass();
            aPos++; // '{'
            SkipWhiteSpace(aJSON, ref aPos);
            // Empty objects are handled before the loop, which always expects a name, so a
            // trailing comma as in {"a":1,} throws "property name expected".
            if (aPos < aJSON.Length && aJSON[aPos] == '}')
            {
                aPos++;
                return result;
            }
            while (true)
            {
                SkipWhiteSpace(aJSON, ref aPos);
                if (aPos >= aJSON.Length || aJSON[aPos] != '"')
                    throw Error("property name expected", aPos);
                string key = ParseString(aJSON, ref aPos);
                Expect(aJSON, ref aPos, ':');
                result[key] = ParseValue(aJSON, ref aPos);

                SkipWhiteSpace(aJSON, ref aPos);
                if (aPos < aJSON.Length && aJSON[aPos] == ',')
                {
                    aPos++;
                    continue;
                }
                Expect(aJSON, ref aPos, '}');
                return result;
            }
        }

        private static JSONArray ParseArray(string aJSON, ref int aPos)
        {
            var result = new JSONArray();
            aPos++; // '['
            SkipWhiteSpace(aJSON, ref aPos);
            if (aPos < aJSON.Length && aJSON[aPos] == ']')
            {
                aPos++;
                return result;
            }
            while (true)
            {
                // A trailing comma as in [1,] sends ']' to ParseValue, which throws "unexpected
                // ']'".
                result.Add(ParseValue(aJSON, ref aPos));

                SkipWhiteSpace(aJSON, ref aPos);
                if (aPos < aJSON.Length && aJSON[aPos] == ',')
                {
                    aPos++;
                    continue;
                }
                Expect(aJSON, ref aPos, ']');
                return result;
            }
        }

        private static string ParseString(string aJSON, ref int aPos)
        {
            var result = new StringBuilder();
            aPos++; // opening quote
            while (true)
            {
                if (aPos >= aJSON.Length)
                    throw Error("unterminated string", aPos);
                // Raw characters, including newlines and other control characters, are kept as
                // they are; only a backslash starts an escape.
                char c = aJSON[aPos++];
                if (c == '"')
                    return result.ToString();
                if (c != '\\')
                {
                    result.Append(c);
                    continue;
                }

                if (aPos >= aJSON.Length)
                    throw Error("unterminated string", aPos);
                char e = aJSON[aPos++];
                switch (e)
                {
                    case '"': result.Append('"'); break;
                    case '\\': result.Append('\\'); break;
                    case '/': result.Append('/'); break;
                    case 'b': result.Append('\b'); break;
                    case 'f': result.Append('\f'); break;
                    case 'n': result.Append('\n'); break;
                    case 'r': result.Append('\r'); break;
                    case 't': result.Append('\t'); break;
                    case 'u':
                        int code;
                        if (aPos + 4 > aJSON.Length ||
                            !int.TryParse(aJSON.Substring(aPos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            throw Error("bad \\u escape", aPos);
                        result.Append((char)code);
                        aPos += 4;
                        break;
                    default:
                        // aPos - 1 points at the character after the backslash.
                        throw Error("bad escape '\\" + e + "'", aPos - 1);
                }
            }
        }

        private static JSONData ParseNumber(string aJSON, ref int aPos)
        {
            int start = aPos;
            // Any run of sign, digit, dot and exponent characters is taken, and double.TryParse
            // then decides: "1.5e3" passes, "1-2" throws; the text is kept verbatim, so "1.50"
            // prints back as "1.50".
            while (aPos < aJSON.Length && "+-0123456789.eE".IndexOf(aJSON[aPos]) >= 0)
                aPos++;
            string text = aJSON.Substring(start, aPos - start);
            double unused;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out unused))
                throw Error("bad number '" + text + "'", start);
            return JSONData.Literal(text);
        }
    }
    // End of JSONNode

    public class JSONData : JSONNode
    {
        private string m_Data;
        /// <summary>
        /// Decides whether ToString puts the text in quotes and escapes it.
        /// </summary>
        private bool m_IsString;

        public JSONData(string aData)
        {
            m_Data = aData;
            m_IsString = true;
        }

        /// <summary>
        /// The As* setters call the overridden SetLiteral, so these constructors store bare
        /// literals with m_IsString false.
        /// </summary>
        public JSONData(int aData)
        {
            AsInt = aData;
        }

        public JSONData(float aData)
        {
            AsFloat = aData;
        }

        public JSONData(double aData)
        {
            AsDouble = aData;
        }

        public JSONData(bool aData)
        {
            AsBool = aData;
        }

        internal static JSONData Literal(string aText)
        {
            var result = new JSONData(aText);
            result.m_IsString = false;
            return result;
        }

        public override string Value
        {
            get { return m_Data; }
            // Assigning Value always marks the leaf as a string: after Value = "5", ToString gives
            // "5" with quotes.
            set
            {
                m_Data = value;
                m_IsString = true;
            }
        }

        protected override void SetLiteral(string aText)
        {
            m_Data = aText;
            m_IsString = false;
        }

        public override string ToString()
        {
            return m_IsString ? "\"" + Escape(m_Data) + "\"" : m_Data;
        }

        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Value);
            // BinaryWriter writes the string with a length prefix after the tag; m_IsString is not
            // written, so a string and a number with the same text produce the same bytes.
            aWriter.Write(m_Data);
        }
    }
    // End of JSONData

    internal class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node;
        /// <summary>
        /// The container the placeholder stands in; a null key means an array position, a non-null
        /// key an object member.
        /// </summary>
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

        /// <summary>
        /// Puts the created node where this placeholder stands: under its key in an object,
        /// appended to an array.
        /// </summary>
        private T Set<T>(T aVal) where T : JSONNode
        {
            // If m_Node is itself a placeholder, its Add first creates that level, so one write
            // through a chain of placeholders creates every missing level up to the real
            // container.
            m_Node.Add(m_Key, aVal);
            return aVal;
        }

        public override JSONNode this[int aIndex]
        {
            // Reading returns a new placeholder each time, and nothing is created until something
            // is written.
            get { return new JSONLazyCreator(this); }
            // The index is ignored: a new array is created holding only the value, so it lands at
            // index 0 whatever index was used.
            set { Set(new JSONArray()).Add(value); }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { Set(new JSONClass()).Add(aKey, value); }
        }

        /// <summary>
        /// Without a key the new child is an array, with one an object.
        /// </summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            if (aKey == null)
                Set(new JSONArray()).Add(aItem);
            else
                Set(new JSONClass()).Add(aKey, aItem);
        }

        public override string Value
        {
            get { return ""; }
            set { Set(new JSONData(value)); }
        }

        protected override void SetLiteral(string aText)
        {
            // Creates a bare literal, so placeholder.AsInt = 3 stores 3 without quotes, while
            // assigning Value creates a quoted string.
            Set(JSONData.Literal(aText));
        }

        public override JSONArray AsArray
        {
            // Unlike the base, even reading this attaches a new empty container to m_Node, and
            // each read calls Set again with another new one.
            get { return Set(new JSONArray()); }
        }

        public override JSONClass AsObject
        {
            get { return Set(new JSONClass()); }
        }

        public override string ToString()
        {
            // A placeholder has no content, so it prints as empty text rather than as null.
            return "";
        }

        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Value);
            aWriter.Write("");
        }
    }
    // End of JSONLazyCreator
}
