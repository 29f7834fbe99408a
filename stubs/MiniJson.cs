// Stand-in for the MiniJson script the game's JSON replies are decoded with (outside code, not
// served by a registry); the parsing is handed on to System.Text.Json.
using System.Collections;
using System.Text.Json;

/// <summary>
/// JSON 解析
/// </summary>
public class MiniJson
{
    /// <summary>
    /// 解析: 对象为 Hashtable, 数组为 ArrayList, 数字为 double; 不是 JSON 时为 null
    /// </summary>
    public static object jsonDecode(string json)
    {
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return Decode(doc.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    //转换元素
    private static object Decode(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable hash = new Hashtable();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    hash[property.Name] = Decode(property.Value);
                }
                return hash;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(Decode(item));
                }
                return list;
            case JsonValueKind.Number:
                return element.GetDouble();
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
