// Stand-in for MiniJSON's Json: parses to Dictionary<string, object>, List<object>, string, long, double, bool and null;
// writes dictionaries, lists, strings, bools, null and numbers, and any other object as its ToString() string.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using JsonDocument = System.Text.Json.JsonDocument;
using JsonElement = System.Text.Json.JsonElement;
using JsonValueKind = System.Text.Json.JsonValueKind;

public static class Json
{
	// Returns null when the text is not JSON.
	public static object Deserialize(string json)
	{
		if (json == null) return null;
		try
		{
			using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
		}
		catch (System.Text.Json.JsonException) { return null; }
	}

	static object Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach (var p in e.EnumerateObject()) dict[p.Name] = Read(p.Value);
				return dict;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (var item in e.EnumerateArray()) list.Add(Read(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number:
				long l;
				return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	public static string Serialize(object obj)
	{
		var sb = new StringBuilder();
		Write(sb, obj);
		return sb.ToString();
	}

	static void Write(StringBuilder sb, object value)
	{
		if (value == null) sb.Append("null");
		else if (value is string || value is char) WriteString(sb, value.ToString());
		else if (value is bool) sb.Append((bool)value ? "true" : "false");
		else if (value is IDictionary)
		{
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				if (!first) sb.Append(',');
				first = false;
				WriteString(sb, entry.Key.ToString());
				sb.Append(':');
				Write(sb, entry.Value);
			}
			sb.Append('}');
		}
		else if (value is IList)
		{
			sb.Append('[');
			bool first = true;
			foreach (var item in (IList)value)
			{
				if (!first) sb.Append(',');
				first = false;
				Write(sb, item);
			}
			sb.Append(']');
		}
		else if (value is float) sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
		else if (value is double) sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
		else if (value is decimal || value is int || value is uint || value is long || value is ulong
			|| value is short || value is ushort || value is sbyte || value is byte)
			sb.Append(((System.IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
		else WriteString(sb, value.ToString());
	}

	static void WriteString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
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
}
