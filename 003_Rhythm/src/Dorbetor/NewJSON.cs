namespace Dorbetor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// JSON text to and from objects. Untyped decoding gives Hashtable, ArrayList, double, string,
    /// bool and null; typed decoding fills the public fields of the same name (strings of numbers
    /// and booleans are accepted, as master data sends every value as a string).
    /// Text that is not JSON decodes to null.
    /// </summary>
    public static class NewJSON
    {
        // A number kept as its text until the target type is known, so 64-bit ids keep every digit.
        private class Num
        {
            public string text;
        }

        /// <summary>
        /// Invariant culture makes "1.5" read and write the same on devices whose locale uses a
        /// comma.
        /// </summary>
        private static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        public static string JsonEncode(object o)
        {
            StringBuilder sb = new StringBuilder();
            encode(o, sb);
            return sb.ToString();
        }

        public static object JsonDecode(string json)
        {
            // Numbers come back as double here, e.g. 12345678901234567 becomes 12345678901234568.
            return parse(json, false);
        }

        public static object JsonDecode(string json, Type t)
        {
            // Raw mode keeps each number as text until convert knows the field type.
            return convert(parse(json, true), t);
        }

        public static T JsonDecode<T>(string json)
        {
            object o = JsonDecode(json, typeof(T));
            // JSON null or text that fails to parse gives default(T), e.g. 0 for int.
            return (o == null) ? default(T) : (T)o;
        }

        private static void encode(object o, StringBuilder sb)
        {
            if (o == null) { sb.Append("null"); return; }
            // Strings are checked before IEnumerable because a string is enumerable.
            if (o is string || o is char) { quote(o.ToString(), sb); return; }
            if (o is bool) { sb.Append((bool)o ? "true" : "false"); return; }
            // Enums are written as their numeric value, not their name.
            if (o is Enum) { sb.Append(Convert.ToInt64(o, inv).ToString(inv)); return; }
            // "R" keeps enough digits to read back the same value.
            if (o is float) { sb.Append(((float)o).ToString("R", inv)); return; }
            if (o is double) { sb.Append(((double)o).ToString("R", inv)); return; }
            if (o is IConvertible && o.GetType().IsPrimitive || o is decimal) { sb.Append(((IConvertible)o).ToString(inv)); return; }
            // Dictionaries are checked before IEnumerable, which they also implement. Their keys
            // are written as strings.
            if (o is IDictionary)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry e in (IDictionary)o)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    quote(Convert.ToString(e.Key, inv), sb);
                    sb.Append(':');
                    encode(e.Value, sb);
                }
                sb.Append('}');
                return;
            }
            if (o is IEnumerable)
            {
                sb.Append('[');
                bool first = true;
                foreach (object e in (IEnumerable)o)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    encode(e, sb);
                }
                sb.Append(']');
                return;
            }
            // Any other object becomes its public instance fields. Properties are not written.
            sb.Append('{');
            bool firstField = true;
            foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!firstField) sb.Append(',');
                firstField = false;
                quote(f.Name, sb);
                sb.Append(':');
                encode(f.GetValue(o), sb);
            }
            sb.Append('}');
        }

        private static void quote(string s, StringBuilder sb)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        private static object parse(string json, bool raw)
        {
            // Empty text gives null. Anything but whitespace after the value also gives null.
            if (string.IsNullOrEmpty(json)) return null;
            try
            {
                int i = 0;
                object v = value(json, ref i, raw);
                skip(json, ref i);
                return (i == json.Length) ? v : null;
            }
            catch (FormatException)
            {
                // Only FormatException is caught. Other exceptions reach the caller.
                return null;
            }
        }

        private static void skip(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        }

        private static char next(string s, ref int i)
        {
            skip(s, ref i);
            if (i >= s.Length) throw new FormatException();
            return s[i];
        }

        private static object value(string s, ref int i, bool raw)
        {
            char c = next(s, ref i);
            if (c == '{')
            {
                Hashtable h = new Hashtable();
                i++;
                if (next(s, ref i) == '}') { i++; return h; }
                while (true)
                {
                    if (next(s, ref i) != '"') throw new FormatException();
                    string k = str(s, ref i);
                    if (next(s, ref i) != ':') throw new FormatException();
                    i++;
                    // When a key repeats, the last value wins.
                    h[k] = value(s, ref i, raw);
                    // The separator is consumed before it is checked. A trailing comma then fails
                    // on the next value, e.g. [1,] makes the text invalid.
                    c = next(s, ref i);
                    i++;
                    if (c == '}') return h;
                    if (c != ',') throw new FormatException();
                }
            }
            if (c == '[')
            {
                ArrayList a = new ArrayList();
                i++;
                if (next(s, ref i) == ']') { i++; return a; }
                while (true)
                {
                    a.Add(value(s, ref i, raw));
                    c = next(s, ref i);
                    i++;
                    if (c == ']') return a;
                    if (c != ',') throw new FormatException();
                }
            }
            if (c == '"') return str(s, ref i);
            if (word(s, ref i, "true")) return true;
            if (word(s, ref i, "false")) return false;
            if (word(s, ref i, "null")) return null;
            // Anything that is not a string, literal or container is scanned as a number and
            // checked by double.TryParse, so a bare word throws.
            int start = i;
            while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
            string text = s.Substring(start, i - start);
            double d;
            if (!double.TryParse(text, NumberStyles.Float, inv, out d)) throw new FormatException();
            // Raw mode keeps the digits, e.g. 12345678901234567 survives for a long field where a
            // double would round it.
            if (raw) return new Num { text = text };
            return d;
        }

        private static bool word(string s, ref int i, string w)
        {
            // This matches a prefix only, so "trueX" passes here and is rejected later as an
            // unexpected character.
            if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
            i += w.Length;
            return true;
        }

        private static string str(string s, ref int i)
        {
            StringBuilder sb = new StringBuilder();
            i++;
            while (true)
            {
                if (i >= s.Length) throw new FormatException();
                char c = s[i++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (i >= s.Length) throw new FormatException();
                c = s[i++];
                switch (c)
                {
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        // Exactly four hex digits are read, and a non-hex digit makes int.Parse
                        // throw FormatException. A surrogate pair comes as two escapes and becomes
                        // two chars.
                        if (i + 4 > s.Length) throw new FormatException();
                        sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber, inv));
                        i += 4;
                        break;
                    // Any other escaped character is kept as it is, which covers \", \\ and \/.
                    default: sb.Append(c); break;
                }
            }
        }

        // The untyped form of a parsed value: numbers become double.
        private static object plain(object v)
        {
            if (v is Num) return double.Parse(((Num)v).text, NumberStyles.Float, inv);
            if (v is Hashtable)
            {
                Hashtable h = new Hashtable();
                foreach (DictionaryEntry e in (Hashtable)v) h[e.Key] = plain(e.Value);
                return h;
            }
            if (v is ArrayList)
            {
                ArrayList a = new ArrayList();
                foreach (object e in (ArrayList)v) a.Add(plain(e));
                return a;
            }
            return v;
        }

        private static object convert(object v, Type t)
        {
            Type under = Nullable.GetUnderlyingType(t);
            // JSON null gives the default for plain value types, e.g. 0, and null for reference
            // and Nullable types.
            if (v == null) return (t.IsValueType && under == null) ? Activator.CreateInstance(t) : null;
            if (under != null) t = under;
            if (t == typeof(object) || t == typeof(Hashtable) || t == typeof(ArrayList))
            {
                object p = plain(v);
                // A container of the wrong kind gives null, e.g. an array read as Hashtable.
                return (t == typeof(object) || t.IsInstanceOfType(p)) ? p : null;
            }
            // text holds the number's digits or the string. For bool and containers it is null.
            string text = (v is Num) ? ((Num)v).text : v as string;
            if (t == typeof(string))
            {
                // A string field keeps number text exactly, e.g. 1.50 stays "1.50". A container is
                // encoded back to JSON.
                if (text != null) return text;
                if (v is bool) return ((bool)v) ? "true" : "false";
                return JsonEncode(plain(v));
            }
            if (t == typeof(bool))
            {
                if (v is bool) return v;
                if (text == null) return false;
                double d;
                // Numeric text is true when non-zero, so "0" gives false. Other text is true only
                // for "true", in any case.
                if (double.TryParse(text, NumberStyles.Float, inv, out d)) return d != 0;
                return text.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            if (t.IsEnum)
            {
                if (v is bool) return Enum.ToObject(t, (bool)v ? 1 : 0);
                if (text == null) return Activator.CreateInstance(t);
                long n;
                // The value may be a number or a name in any case. An unknown name makes
                // Enum.Parse throw, and that happens outside parse's catch.
                if (long.TryParse(text, NumberStyles.Integer, inv, out n)) return Enum.ToObject(t, n);
                return (text.Length == 0) ? Activator.CreateInstance(t) : Enum.Parse(t, text, true);
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (v is bool) return Convert.ChangeType((bool)v ? 1 : 0, t, inv);
                // Empty text and containers give 0.
                if (string.IsNullOrEmpty(text)) return Activator.CreateInstance(t);
                if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(double.Parse(text, NumberStyles.Float, inv), t, inv);
                // Integers go through decimal, so "3.0" and "1e3" give 3 and 1000. Fractions round
                // to even, e.g. "2.5" gives 2. Values out of range throw OverflowException.
                return Convert.ChangeType(decimal.Parse(text, NumberStyles.Float, inv), t, inv);
            }
            if (t.IsArray)
            {
                ArrayList src = v as ArrayList;
                // A value that is not an array gives null, not an empty array.
                if (src == null) return null;
                Array arr = Array.CreateInstance(t.GetElementType(), src.Count);
                for (int i = 0; i < src.Count; i++) arr.SetValue(convert(src[i], t.GetElementType()), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                ArrayList src = v as ArrayList;
                if (src == null) return null;
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object e in src) list.Add(convert(e, t.GetGenericArguments()[0]));
                return list;
            }
            Hashtable h = v as Hashtable;
            if (h == null) return null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                Type[] kv = t.GetGenericArguments();
                IDictionary dic = (IDictionary)Activator.CreateInstance(t);
                // Keys arrive as strings and are converted, e.g. "5" becomes 5 for an int key.
                foreach (DictionaryEntry e in h) dic[convert(e.Key, kv[0])] = convert(e.Value, kv[1]);
                return dic;
            }
            // A non-public constructor is allowed. Fields absent from the JSON keep their
            // constructor values.
            object o = Activator.CreateInstance(t, true);
            foreach (DictionaryEntry e in h)
            {
                // By field name: the public fields of the data classes (and Boot's private mL/mS, test_create_user).
                FieldInfo f = t.GetField((string)e.Key, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                // Keys without a field of the exact, case-sensitive name are ignored. Readonly
                // fields are skipped.
                if (f == null || f.IsInitOnly) continue;
                f.SetValue(o, convert(e.Value, f.FieldType));
            }
            return o;
        }
    }
}
