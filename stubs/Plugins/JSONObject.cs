// Stand-in of the Boomlagoon.JSON plug-in: a JSON object read with System.Text.Json.
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONObject
    {
        readonly JsonElement root;

        JSONObject(JsonElement root) { this.root = root; }

        // Text that is not a JSON object parses to null.
        public static JSONObject Parse(string text)
        {
            try
            {
                JsonElement root = JsonDocument.Parse(text).RootElement;
                return root.ValueKind == JsonValueKind.Object ? new JSONObject(root) : null;
            }
            catch (JsonException) { return null; }
        }

        public string GetString(string key) => root.TryGetProperty(key, out JsonElement v) ? v.ToString() : string.Empty;

        public double GetNumber(string key) => root.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetDouble() : 0;
    }
}
