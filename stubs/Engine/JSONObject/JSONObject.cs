// Stands in for JSONObject, the outside JSON library: parses JSON text (System.Text.Json) and gives
// the members the game calls: the key and index lookups, Count, list and ToString.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    readonly JsonElement value;

    /// <summary>An array's items, or an object's values in order; empty for other values.</summary>
    public List<JSONObject> list = new List<JSONObject>();

    public JSONObject(string str)
        : this(Parse(str))
    {
    }

    JSONObject(JsonElement value)
    {
        this.value = value;
        if (value.ValueKind == JsonValueKind.Array)
        {
            foreach (JsonElement item in value.EnumerateArray()) list.Add(new JSONObject(item));
        }
        else if (value.ValueKind == JsonValueKind.Object)
        {
            foreach (JsonProperty field in value.EnumerateObject()) list.Add(new JSONObject(field.Value));
        }
    }

    static JsonElement Parse(string str)
    {
        using (JsonDocument doc = JsonDocument.Parse(str))
        {
            return doc.RootElement.Clone();
        }
    }

    public int Count { get { return list.Count; } }

    /// <summary>An object's field by name; null when this is no object or has no such field.</summary>
    public JSONObject this[string key]
    {
        get
        {
            JsonElement field;
            if (value.ValueKind == JsonValueKind.Object && value.TryGetProperty(key, out field)) return new JSONObject(field);
            return null;
        }
    }

    public JSONObject this[int index] { get { return list[index]; } }

    /// <summary>A string as its text in double quotes; any other value as its JSON text.</summary>
    public override string ToString()
    {
        if (value.ValueKind == JsonValueKind.String) return "\"" + value.GetString() + "\"";
        return value.GetRawText();
    }
}
