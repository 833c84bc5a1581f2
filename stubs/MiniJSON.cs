// Stand-in for the MiniJSON helper (Hashtable/ArrayList JSON); not the original code: it hands on to System.Text.Json.
// Decode: object -> Hashtable, array -> ArrayList, integral number -> int (long when larger), other number -> double,
// string, bool, null; text that is not JSON gives null. Encode writes that tree back (enums as their integer value,
// object keys in ordinal order so that equal tables give equal text).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class MiniJSON
{
	public static object JsonDecode(string json)
	{
		if (string.IsNullOrEmpty(json))
			return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return FromElement(doc.RootElement);
		}
		catch (Exception)
		{
			return null;
		}
	}

	public static string JsonEncode(object obj)
	{
		try
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					Write(w, obj);
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}
		catch (Exception)
		{
			return null;
		}
	}

	static object FromElement(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable h = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject())
					h[p.Name] = FromElement(p.Value);
				return h;
			case JsonValueKind.Array:
				ArrayList a = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray())
					a.Add(FromElement(item));
				return a;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				int i;
				if (e.TryGetInt32(out i))
					return i;
				long l;
				if (e.TryGetInt64(out l))
					return l;
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	static void Write(Utf8JsonWriter w, object v)
	{
		if (v == null) { w.WriteNullValue(); return; }
		if (v is string) { w.WriteStringValue((string)v); return; }
		if (v is bool) { w.WriteBooleanValue((bool)v); return; }
		if (v is char) { w.WriteStringValue(v.ToString()); return; }
		if (v is Enum) { w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
		if (v is float)
		{
			float f = (float)v;
			if (float.IsNaN(f) || float.IsInfinity(f)) w.WriteNullValue(); else w.WriteNumberValue(f);
			return;
		}
		if (v is double)
		{
			double d = (double)v;
			if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteNullValue(); else w.WriteNumberValue(d);
			return;
		}
		if (v is decimal) { w.WriteNumberValue((decimal)v); return; }
		if (v is ulong) { w.WriteNumberValue((ulong)v); return; }
		if (v is sbyte || v is byte || v is short || v is ushort || v is int || v is uint || v is long)
		{
			w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture));
			return;
		}
		IDictionary dict = v as IDictionary;
		if (dict != null)
		{
			// Keys in ordinal order: a Hashtable's own order depends on string hashing, which varies per process.
			List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();
			foreach (DictionaryEntry de in dict)
				entries.Add(new KeyValuePair<string, object>(Convert.ToString(de.Key, CultureInfo.InvariantCulture), de.Value));
			entries.Sort((x, y) => string.CompareOrdinal(x.Key, y.Key));
			w.WriteStartObject();
			foreach (KeyValuePair<string, object> e in entries)
			{
				w.WritePropertyName(e.Key);
				Write(w, e.Value);
			}
			w.WriteEndObject();
			return;
		}
		IEnumerable list = v as IEnumerable;
		if (list != null)
		{
			w.WriteStartArray();
			foreach (object item in list)
				Write(w, item);
			w.WriteEndArray();
			return;
		}
		w.WriteStringValue(Convert.ToString(v, CultureInfo.InvariantCulture));
	}
}
