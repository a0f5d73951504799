// Stand-in for the JSON reader: parses JSON text into a tree of values and prints it back.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    // Keys (objects only) and values, in the text's order.
    public List<string> keys = new List<string>();
    public List<JSONObject> list = new List<JSONObject>();
    public string str;
    public float n;
    bool b;

    JSONObject()
    {
    }

    // Text that is not JSON gives a NULL value.
    public JSONObject(string text)
    {
        int i = 0;
        try
        {
            Parse(text, ref i);
        }
        catch (System.Exception)
        {
            type = Type.NULL;
            keys.Clear();
            list.Clear();
        }
    }

    static void Skip(string s, ref int i)
    {
        while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
    }

    void Parse(string s, ref int i)
    {
        Skip(s, ref i);
        char c = s[i];
        if (c == '{' || c == '[')
        {
            type = c == '{' ? Type.OBJECT : Type.ARRAY;
            char end = c == '{' ? '}' : ']';
            i++;
            Skip(s, ref i);
            if (s[i] == end)
            {
                i++;
                return;
            }
            while (true)
            {
                if (type == Type.OBJECT)
                {
                    Skip(s, ref i);
                    keys.Add(ReadString(s, ref i));
                    Skip(s, ref i);
                    if (s[i++] != ':') throw new System.FormatException();
                }
                JSONObject value = new JSONObject();
                value.Parse(s, ref i);
                list.Add(value);
                Skip(s, ref i);
                c = s[i++];
                if (c == end) return;
                if (c != ',') throw new System.FormatException();
            }
        }
        if (c == '"')
        {
            type = Type.STRING;
            str = ReadString(s, ref i);
        }
        else if (string.CompareOrdinal(s, i, "true", 0, 4) == 0 || string.CompareOrdinal(s, i, "false", 0, 5) == 0)
        {
            type = Type.BOOL;
            b = c == 't';
            i += b ? 4 : 5;
        }
        else if (string.CompareOrdinal(s, i, "null", 0, 4) == 0)
        {
            i += 4;
        }
        else
        {
            int start = i;
            while (i < s.Length && "+-.eE0123456789".IndexOf(s[i]) >= 0) i++;
            n = float.Parse(s.Substring(start, i - start), CultureInfo.InvariantCulture);
            type = Type.NUMBER;
        }
    }

    static string ReadString(string s, ref int i)
    {
        if (s[i++] != '"') throw new System.FormatException();
        StringBuilder sb = new StringBuilder();
        while (s[i] != '"')
        {
            char c = s[i++];
            if (c == '\\')
            {
                c = s[i++];
                switch (c)
                {
                    case 'b': c = '\b'; break;
                    case 'f': c = '\f'; break;
                    case 'n': c = '\n'; break;
                    case 'r': c = '\r'; break;
                    case 't': c = '\t'; break;
                    case 'u':
                        c = (char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber);
                        i += 4;
                        break;
                }
            }
            sb.Append(c);
        }
        i++;
        return sb.ToString();
    }

    // The value as JSON text.
    public string print()
    {
        StringBuilder sb = new StringBuilder();
        Print(sb);
        return sb.ToString();
    }

    void Print(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING: Quote(sb, str); break;
            case Type.NUMBER: sb.Append(n.ToString(CultureInfo.InvariantCulture)); break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.NULL: sb.Append("null"); break;
            default:
                sb.Append(type == Type.OBJECT ? '{' : '[');
                for (int j = 0; j < list.Count; j++)
                {
                    if (j > 0) sb.Append(',');
                    if (type == Type.OBJECT)
                    {
                        Quote(sb, keys[j]);
                        sb.Append(':');
                    }
                    list[j].Print(sb);
                }
                sb.Append(type == Type.OBJECT ? '}' : ']');
                break;
        }
    }

    static void Quote(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            if (c == '"' || c == '\\') sb.Append('\\').Append(c);
            else if (c == '\n') sb.Append("\\n");
            else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
            else sb.Append(c);
        }
        sb.Append('"');
    }
}
