// Stand-in for the JSON (MiniJSON-style) helper (not served): JsonDecode via System.Text.Json into Hashtable, ArrayList, string, int/long/float, bool and null.
using System.Collections;
using System.Text.Json;

public static class JSON {
  public static object JsonDecode(string json) {
    try {
      using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
    } catch (JsonException) {
      return null;
    }
  }

  static object Convert(JsonElement e) {
    switch (e.ValueKind) {
      case JsonValueKind.Object:
        var table = new Hashtable();
        foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
        return table;
      case JsonValueKind.Array:
        var list = new ArrayList();
        foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
        return list;
      case JsonValueKind.String: return e.GetString();
      case JsonValueKind.Number:
        int i; long l;
        if (e.TryGetInt32(out i)) return i;
        if (e.TryGetInt64(out l)) return l;
        return (float) e.GetDouble();
      case JsonValueKind.True: return true;
      case JsonValueKind.False: return false;
      default: return null;
    }
  }
}
