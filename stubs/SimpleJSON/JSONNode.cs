// Stands in for the SimpleJSON library's node types (JSONNode, JSONClass, JSONArray, JSONData):
// a small recursive-descent parser and writer of our own. src/SimpleJSON/JSON.cs calls JSONNode.Parse.
// A missing key or index reads as a placeholder node that compares equal to null, reads as "" (Value),
// 0 (AsInt...) or null (as a string), can be cast to JSONArray (an empty one), and turns into a real
// object or array in its parent when something is written into it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        // ---- children (overridden by containers) ----

        public virtual JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this, aIndex); }
            set { }
        }

        public virtual int Count { get { return 0; } }

        public virtual IEnumerable<string> Keys { get { yield break; } }

        public virtual void Add(string aKey, JSONNode aItem) { }

        public virtual void Add(JSONNode aItem) { Add(null, aItem); }

        public virtual JSONNode Remove(string aKey) { return null; }

        public virtual JSONNode Remove(int aIndex) { return null; }

        public virtual JSONNode Remove(JSONNode aNode) { return aNode; }

        public virtual bool HasKey(string aKey) { return false; }

        // ---- value readers ----

        public virtual string Value
        {
            get { return ""; }
            set { }
        }

        public virtual string AsString { get { return Value; } }

        public virtual int AsInt
        {
            get
            {
                int v;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                    return v;
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                    && d >= int.MinValue && d <= int.MaxValue)
                    return (int)d;
                return 0;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual long AsLong
        {
            get
            {
                long v;
                if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                    return v;
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                    && d >= long.MinValue && d <= long.MaxValue)
                    return (long)d;
                return 0L;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual ulong AsULong
        {
            get
            {
                ulong v;
                if (ulong.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                    return v;
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                    && d >= 0 && d <= ulong.MaxValue)
                    return (ulong)d;
                return 0UL;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual float AsFloat
        {
            get
            {
                float v;
                if (float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                    return v;
                return 0f;
            }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        public virtual double AsDouble
        {
            get
            {
                double v;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                    return v;
                return 0.0;
            }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        public virtual bool AsBool
        {
            get
            {
                string s = Value;
                bool v;
                if (bool.TryParse(s, out v))
                    return v;
                double d;
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d != 0.0;
                return false;
            }
            set { Value = value ? "true" : "false"; }
        }

        /// <summary>The text read as a local date and time; default(DateTime) when it does not parse.</summary>
        public virtual DateTime AsDateTime
        {
            get
            {
                DateTime v;
                if (DateTime.TryParse(Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out v))
                    return v;
                if (DateTime.TryParse(Value, out v))
                    return v;
                return default(DateTime);
            }
        }

        /// <summary>The text read as a UTC date and time, culture-independent; default(DateTime) when it does not parse.</summary>
        public virtual DateTime AsUtcTime
        {
            get
            {
                DateTime v;
                if (DateTime.TryParse(Value, CultureInfo.InvariantCulture,
                        DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out v))
                    return v;
                return default(DateTime);
            }
        }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }

        // ---- writing ----

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        internal abstract void WriteTo(StringBuilder sb);

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            if (s != null)
            {
                foreach (char c in s)
                {
                    switch (c)
                    {
                        case '"': sb.Append("\\\""); break;
                        case '\\': sb.Append("\\\\"); break;
                        case '\n': sb.Append("\\n"); break;
                        case '\r': sb.Append("\\r"); break;
                        case '\t': sb.Append("\\t"); break;
                        case '\b': sb.Append("\\b"); break;
                        case '\f': sb.Append("\\f"); break;
                        default:
                            if (c < 0x20)
                                sb.Append("\\u").Append(((int)c).ToString("x4"));
                            else
                                sb.Append(c);
                            break;
                    }
                }
            }
            sb.Append('"');
        }

        // ---- conversions and comparison ----

        public static implicit operator JSONNode(string s)
        {
            return new JSONData(s);
        }

        /// <summary>The node's text; null for no node or a missing one (Value reads "" there).</summary>
        public static implicit operator string(JSONNode d)
        {
            return ReferenceEquals(d, null) || d.IsMissing ? null : d.Value;
        }

        /// <summary>A node read as an int, as AsInt does.</summary>
        public static implicit operator int(JSONNode d)
        {
            return ReferenceEquals(d, null) ? 0 : d.AsInt;
        }

        /// <summary>(ulong)node reads the node as AsULong does.</summary>
        public static explicit operator ulong(JSONNode d)
        {
            return ReferenceEquals(d, null) ? 0UL : d.AsULong;
        }

        internal virtual bool IsMissing { get { return false; } }

        private static bool IsNullLike(object o)
        {
            if (ReferenceEquals(o, null)) return true;
            JSONNode n = o as JSONNode;
            return !ReferenceEquals(n, null) && n.IsMissing;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (IsNullLike(a) && IsNullLike(b)) return true;
            if (b is string && !ReferenceEquals(a, null) && !a.IsMissing && a is JSONData)
                return a.Value == (string)b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public static bool operator ==(JSONNode a, string b)
        {
            return a == (object)b;
        }

        public static bool operator !=(JSONNode a, string b)
        {
            return !(a == (object)b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // ---- parsing ----

        public static JSONNode Parse(string aJSON)
        {
            return new Parser(aJSON).ParseRoot();
        }

        private sealed class Parser
        {
            private readonly string s;
            private int pos;

            public Parser(string text)
            {
                s = text ?? "";
            }

            private Exception Error(string what)
            {
                return new FormatException("JSON parse error at " + pos + ": " + what);
            }

            private void SkipWhite()
            {
                while (pos < s.Length && (char.IsWhiteSpace(s[pos]) || s[pos] == '\uFEFF'))
                    pos++;
            }

            public JSONNode ParseRoot()
            {
                SkipWhite();
                if (pos >= s.Length)
                    return null;
                JSONNode node = ParseValue();
                SkipWhite();
                if (pos < s.Length)
                    throw Error("unexpected text after the value");
                return node;
            }

            private JSONNode ParseValue()
            {
                SkipWhite();
                if (pos >= s.Length)
                    throw Error("unexpected end");
                char c = s[pos];
                if (c == '{') return ParseObject();
                if (c == '[') return ParseArray();
                if (c == '"' || c == '\'')
                    return new JSONData(ParseQuoted());
                string token = ParseBare();
                if (token.Length == 0)
                    throw Error("unexpected '" + c + "'");
                return new JSONData(token);
            }

            private JSONClass ParseObject()
            {
                JSONClass obj = new JSONClass();
                pos++; // {
                SkipWhite();
                if (pos < s.Length && s[pos] == '}')
                {
                    pos++;
                    return obj;
                }
                while (true)
                {
                    SkipWhite();
                    if (pos >= s.Length) throw Error("unterminated object");
                    string key;
                    if (s[pos] == '"' || s[pos] == '\'')
                        key = ParseQuoted();
                    else
                        key = ParseBare();
                    if (key.Length == 0 && (pos >= s.Length || s[pos] != ':'))
                        throw Error("expected a key");
                    SkipWhite();
                    if (pos >= s.Length || s[pos] != ':') throw Error("expected ':'");
                    pos++;
                    JSONNode value = ParseValue();
                    obj.Add(key, value);
                    SkipWhite();
                    if (pos >= s.Length) throw Error("unterminated object");
                    if (s[pos] == ',') { pos++; continue; }
                    if (s[pos] == '}') { pos++; return obj; }
                    throw Error("expected ',' or '}'");
                }
            }

            private JSONArray ParseArray()
            {
                JSONArray arr = new JSONArray();
                pos++; // [
                SkipWhite();
                if (pos < s.Length && s[pos] == ']')
                {
                    pos++;
                    return arr;
                }
                while (true)
                {
                    arr.Add(ParseValue());
                    SkipWhite();
                    if (pos >= s.Length) throw Error("unterminated array");
                    if (s[pos] == ',') { pos++; continue; }
                    if (s[pos] == ']') { pos++; return arr; }
                    throw Error("expected ',' or ']'");
                }
            }

            private string ParseQuoted()
            {
                char quote = s[pos++];
                StringBuilder sb = new StringBuilder();
                while (true)
                {
                    if (pos >= s.Length) throw Error("unterminated string");
                    char c = s[pos++];
                    if (c == quote) break;
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    if (pos >= s.Length) throw Error("unterminated escape");
                    char e = s[pos++];
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u':
                            if (pos + 4 > s.Length) throw Error("short \\u escape");
                            sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                            pos += 4;
                            break;
                        default: sb.Append(e); break; // \" \\ \/ and anything else taken as itself
                    }
                }
                return sb.ToString();
            }

            private string ParseBare()
            {
                int start = pos;
                while (pos < s.Length)
                {
                    char c = s[pos];
                    if (c == ',' || c == ':' || c == '}' || c == ']' || c == '{' || c == '[' || c == '"' || char.IsWhiteSpace(c))
                        break;
                    pos++;
                }
                return s.Substring(start, pos - start);
            }
        }
    }

    /// <summary>A JSON object: keys in the order they were added.</summary>
    public class JSONClass : JSONNode
    {
        private readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        private int IndexOf(string aKey)
        {
            for (int i = 0; i < items.Count; i++)
                if (items[i].Key == aKey)
                    return i;
            return -1;
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                int i = IndexOf(aKey);
                return i >= 0 ? items[i].Value : new JSONLazyCreator(this, aKey);
            }
            set
            {
                Add(aKey, value);
            }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= items.Count)
                    return new JSONLazyCreator(this, aIndex);
                return items[aIndex].Value;
            }
            set
            {
                if (aIndex < 0 || aIndex >= items.Count)
                    Add(null, value);
                else
                    items[aIndex] = new KeyValuePair<string, JSONNode>(items[aIndex].Key, value);
            }
        }

        public override int Count { get { return items.Count; } }

        public override IEnumerable<string> Keys
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> kv in items)
                    yield return kv.Key;
            }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aKey == null)
                aKey = Guid.NewGuid().ToString("N");
            int i = IndexOf(aKey);
            if (i >= 0)
                items[i] = new KeyValuePair<string, JSONNode>(aKey, aItem);
            else
                items.Add(new KeyValuePair<string, JSONNode>(aKey, aItem));
        }

        public override JSONNode Remove(string aKey)
        {
            int i = IndexOf(aKey);
            if (i < 0)
                return null;
            JSONNode old = items[i].Value;
            items.RemoveAt(i);
            return old;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= items.Count)
                return null;
            JSONNode old = items[aIndex].Value;
            items.RemoveAt(aIndex);
            return old;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (ReferenceEquals(items[i].Value, aNode))
                {
                    items.RemoveAt(i);
                    return aNode;
                }
            }
            return null;
        }

        public override bool HasKey(string aKey)
        {
            return IndexOf(aKey) >= 0;
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                WriteString(sb, items[i].Key);
                sb.Append(':');
                WriteChild(sb, items[i].Value);
            }
            sb.Append('}');
        }

        internal static void WriteChild(StringBuilder sb, JSONNode child)
        {
            if (ReferenceEquals(child, null) || child.IsMissing)
                sb.Append("null");
            else
                child.WriteTo(sb);
        }
    }

    /// <summary>A JSON array.</summary>
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= list.Count)
                    return new JSONLazyCreator(this, aIndex);
                return list[aIndex];
            }
            set
            {
                if (aIndex < 0 || aIndex >= list.Count)
                    list.Add(value);
                else
                    list[aIndex] = value;
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { list.Add(value); }
        }

        public override int Count { get { return list.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            list.Add(aItem);
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= list.Count)
                return null;
            JSONNode old = list[aIndex];
            list.RemoveAt(aIndex);
            return old;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], aNode))
                {
                    list.RemoveAt(i);
                    return aNode;
                }
            }
            return null;
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                JSONClass.WriteChild(sb, list[i]);
            }
            sb.Append(']');
        }
    }

    /// <summary>A JSON scalar (string, number, true, false, null), kept as its text and written
    /// back as a JSON string: ToString of a data node gives its text in quotes.</summary>
    public class JSONData : JSONNode
    {
        private string data;

        public JSONData(string aData) { data = aData; }
        public JSONData(int aData) { AsInt = aData; }
        public JSONData(long aData) { AsLong = aData; }
        public JSONData(float aData) { AsFloat = aData; }
        public JSONData(double aData) { AsDouble = aData; }
        public JSONData(bool aData) { AsBool = aData; }

        public override string Value
        {
            get { return data; }
            set { data = value; }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            WriteString(sb, data);
        }
    }

    /// <summary>What a missing key or index reads as: equal to null, empty text, zero, an empty
    /// array. Writing into it creates the object or array in its parent under that key.</summary>
    internal sealed class JSONLazyCreator : JSONArray
    {
        private JSONNode parent;
        private readonly string key;
        private readonly int index;
        private readonly bool byIndex;
        private JSONNode created;

        public JSONLazyCreator(JSONNode aParent, string aKey)
        {
            parent = aParent;
            key = aKey;
        }

        public JSONLazyCreator(JSONNode aParent, int aIndex)
        {
            parent = aParent;
            index = aIndex;
            byIndex = true;
        }

        internal override bool IsMissing { get { return created == null; } }

        private T Make<T>() where T : JSONNode, new()
        {
            if (created == null)
            {
                T node = new T();
                created = node;
                if (byIndex)
                    parent[index] = node;
                else
                    parent[key] = node;
            }
            return created as T;
        }

        public override JSONNode this[int aIndex]
        {
            get { return created != null ? created[aIndex] : new JSONLazyCreator(this, aIndex); }
            set { (created ?? Make<JSONArray>())[aIndex] = value; }
        }

        public override JSONNode this[string aKey]
        {
            get { return created != null ? created[aKey] : new JSONLazyCreator(this, aKey); }
            set { (created ?? Make<JSONClass>())[aKey] = value; }
        }

        public override int Count { get { return created != null ? created.Count : 0; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aKey == null)
                (created ?? Make<JSONArray>()).Add(aItem);
            else
                (created ?? Make<JSONClass>()).Add(aKey, aItem);
        }

        public override string Value
        {
            get { return created != null ? created.Value : ""; }
            set
            {
                if (created != null) { created.Value = value; return; }
                JSONData d = new JSONData(value);
                created = d;
                if (byIndex) parent[index] = d; else parent[key] = d;
            }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            if (created != null)
                created.WriteTo(sb);
            else
                sb.Append("");
        }
    }
}
