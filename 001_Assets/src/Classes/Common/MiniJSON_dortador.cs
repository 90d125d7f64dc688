using System.Collections.Generic;
using System.Text.Json;

// JSON reader of the Dortador classes: hands the text on to System.Text.Json and gives back
// Dictionary<string, object> for objects, List<object> for arrays, string, double, bool or null.
public static class MiniJSON_dortador
{
	// Null when the text is not valid JSON.
	public static object jsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}

		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return ToValue(document.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object ToValue(JsonElement element)
	{
		switch (element.ValueKind)
		{
		case JsonValueKind.Object:
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			foreach (JsonProperty property in element.EnumerateObject())
			{
				dictionary[property.Name] = ToValue(property.Value);
			}
			return dictionary;

		case JsonValueKind.Array:
			List<object> list = new List<object>();
			foreach (JsonElement item in element.EnumerateArray())
			{
				list.Add(ToValue(item));
			}
			return list;

		case JsonValueKind.String:
			return element.GetString();

		case JsonValueKind.Number:
			return element.GetDouble();

		case JsonValueKind.True:
			return true;

		case JsonValueKind.False:
			return false;

		default:
			return null;
		}
	}
}
