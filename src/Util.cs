using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Reads Graph answers into plain lists and dictionaries.
/// </summary>
public class Util
{
    /// <summary>
    /// Gives the "data" array of the answer; each entry is a Dictionary<string, object>, nested
    /// objects such as "user" too.
    /// </summary>
    public static List<object> DeserializeScores(string raw)
    {
        using (JsonDocument doc = JsonDocument.Parse(raw))
        {
            JsonElement data;

            if (!doc.RootElement.TryGetProperty("data", out data))
                return new List<object>();

            return (List<object>)ToObject(data);
        }
    }

    private static object ToObject(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (JsonProperty p in e.EnumerateObject())
                    dict[p.Name] = ToObject(p.Value);
                return dict;
            case JsonValueKind.Array:
                List<object> list = new List<object>();
                foreach (JsonElement i in e.EnumerateArray())
                    list.Add(ToObject(i));
                return list;
            case JsonValueKind.Number:
                return e.GetInt64();
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.True:
            case JsonValueKind.False:
                return e.GetBoolean();
            default:
                return null;
        }
    }
}
