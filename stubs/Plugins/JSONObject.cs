// Stand-in for the JSONObject plug-in (JSON tree, parse and print), the members the game calls.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list;
	public List<string> keys;
	public string str;
	public float n;
	public long i;
	public bool useInt;
	public bool b;

	public JSONObject(Type t)
	{
		type = t;
		if (t == Type.OBJECT || t == Type.ARRAY) { list = new List<JSONObject>(); keys = new List<string>(); }
	}

	public JSONObject(string json)
	{
		int pos = 0;
		JSONObject o = Parse(json ?? "", ref pos);
		type = o.type; list = o.list; keys = o.keys; str = o.str; n = o.n; i = o.i; useInt = o.useInt; b = o.b;
	}

	public static implicit operator bool(JSONObject o) { return o != null; }

	public int Count { get { return list == null ? -1 : list.Count; } }

	public JSONObject this[int index] { get { return list[index]; } }

	public void Add(JSONObject obj)
	{
		if (type != Type.OBJECT && type != Type.ARRAY) { type = Type.ARRAY; list = new List<JSONObject>(); keys = new List<string>(); }
		// Here a null obj is stored as a NULL node, whereas the JSONObject plug-in's Add leaves
		// the object unchanged on null.
		list.Add(obj ?? new JSONObject(Type.NULL));
	}

	public void Add(int val) { Add(Number(val)); }

	public void AddField(string name, JSONObject obj)
	{
		if (type != Type.OBJECT) { type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>(); }
		keys.Add(name);
		// Here a null obj is stored under the name as a NULL node, whereas the plug-in's AddField
		// adds nothing on null.
		list.Add(obj ?? new JSONObject(Type.NULL));
	}

	public void AddField(string name, string val) { AddField(name, new JSONObject(Type.STRING) { str = val }); }
	public void AddField(string name, int val) { AddField(name, Number(val)); }

	public JSONObject GetField(string name)
	{
		if (type == Type.OBJECT)
			for (int k = 0; k < keys.Count; k++) if (keys[k] == name) return list[k];
		return null;
	}

	public bool GetField(ref string field, string name)
	{
		JSONObject o = GetField(name);
		if (o == null || o.type != Type.STRING) return false;
		field = o.str;
		return true;
	}

	public bool GetField(ref int field, string name)
	{
		JSONObject o = GetField(name);
		if (o == null || o.type != Type.NUMBER) return false;
		field = (int)o.i;
		return true;
	}

	static JSONObject Number(long val) { return new JSONObject(Type.NUMBER) { n = val, i = val, useInt = true }; }

	// ---- parse
	static void Skip(string s, ref int p) { while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }

	static JSONObject Parse(string s, ref int p)
	{
		Skip(s, ref p);
		if (p >= s.Length) return new JSONObject(Type.NULL);
		char c = s[p];
		if (c == '{' || c == '[')
		{
			JSONObject o = new JSONObject(c == '{' ? Type.OBJECT : Type.ARRAY);
			char end = c == '{' ? '}' : ']';
			p++;
			Skip(s, ref p);
			while (p < s.Length && s[p] != end)
			{
				if (o.type == Type.OBJECT)
				{
					Skip(s, ref p);
					string key = ReadString(s, ref p);
					Skip(s, ref p);
					p++; // ':'
					o.AddField(key, Parse(s, ref p));
				}
				else o.Add(Parse(s, ref p));
				Skip(s, ref p);
				if (p < s.Length && s[p] == ',') p++;
				Skip(s, ref p);
			}
			p++;
			return o;
		}
		if (c == '"') return new JSONObject(Type.STRING) { str = ReadString(s, ref p) };
		int start = p;
		while (p < s.Length && ",}] \t\r\n".IndexOf(s[p]) < 0) p++;
		if (p == start) p++; // a stray character
		string word = s.Substring(start, p - start);
		if (word == "true" || word == "false") return new JSONObject(Type.BOOL) { b = word == "true" };
		if (word == "null") return new JSONObject(Type.NULL);
		JSONObject num = new JSONObject(Type.NUMBER);
		num.useInt = long.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out num.i);
		double d;
		double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
		num.n = (float)d;
		if (!num.useInt) num.i = (long)d;
		return num;
	}

	static string ReadString(string s, ref int p)
	{
		StringBuilder sb = new StringBuilder();
		p++; // opening quote
		while (p < s.Length && s[p] != '"')
		{
			char c = s[p++];
			if (c == '\\' && p < s.Length)
			{
				c = s[p++];
				if (c == 'n') c = '\n';
				else if (c == 't') c = '\t';
				else if (c == 'r') c = '\r';
				else if (c == 'b') c = '\b';
				else if (c == 'f') c = '\f';
				else if (c == 'u') { c = (char)int.Parse(s.Substring(p, 4), NumberStyles.HexNumber); p += 4; }
			}
			sb.Append(c);
		}
		p++; // closing quote
		return sb.ToString();
	}

	// ---- print
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		Print(sb);
		return sb.ToString();
	}

	void Print(StringBuilder sb)
	{
		switch (type)
		{
			case Type.STRING: PrintString(sb, str); break;
			case Type.NUMBER: sb.Append(useInt ? i.ToString(CultureInfo.InvariantCulture) : n.ToString("R", CultureInfo.InvariantCulture)); break;
			case Type.BOOL: sb.Append(b ? "true" : "false"); break;
			case Type.NULL: sb.Append("null"); break;
			default:
				bool obj = type == Type.OBJECT;
				sb.Append(obj ? '{' : '[');
				for (int k = 0; k < list.Count; k++)
				{
					if (k > 0) sb.Append(',');
					if (obj) { PrintString(sb, keys[k]); sb.Append(':'); }
					list[k].Print(sb);
				}
				sb.Append(obj ? '}' : ']');
				break;
		}
	}

	static void PrintString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s ?? "")
		{
			if (c == '"' || c == '\\') sb.Append('\\').Append(c);
			else if (c == '\n') sb.Append("\\n");
			else if (c == '\r') sb.Append("\\r");
			else if (c == '\t') sb.Append("\\t");
			else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
			else sb.Append(c);
		}
		sb.Append('"');
	}
}
