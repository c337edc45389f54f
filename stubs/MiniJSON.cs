// Stand-in for the MiniJSON helper the scripts call (outside code): JSON text to ArrayList,
// Hashtable, string, double, bool and null and back, parsing and writing handed on to System.Text.Json.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

public class MiniJSON
{
	// Null where the text is not valid JSON.
	public static object JsonDecode(string json)
	{
		try {
			using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
		} catch (JsonException) {
			return null;
		}
	}

	static object Convert(JsonElement e)
	{
		switch (e.ValueKind) {
			case JsonValueKind.Array:
				var list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
				return list;
			case JsonValueKind.Object:
				var table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
				return table;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	public static string JsonEncode(object json)
	{
		var stream = new MemoryStream();
		using (var writer = new Utf8JsonWriter(stream)) Write(writer, json);
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	static void Write(Utf8JsonWriter w, object value)
	{
		if (value == null) w.WriteNullValue();
		else if (value is string) w.WriteStringValue((string)value);
		else if (value is bool) w.WriteBooleanValue((bool)value);
		else if (value is IDictionary) {
			w.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value) { w.WritePropertyName(entry.Key.ToString()); Write(w, entry.Value); }
			w.WriteEndObject();
		} else if (value is IEnumerable) {
			w.WriteStartArray();
			foreach (object item in (IEnumerable)value) Write(w, item);
			w.WriteEndArray();
		} else if (value is IConvertible) w.WriteNumberValue(System.Convert.ToDouble(value, CultureInfo.InvariantCulture));
		else w.WriteStringValue(value.ToString());
	}
}
