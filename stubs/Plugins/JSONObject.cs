// Stand-in of the Boomlagoon.JSON plug-in: a JSON object read with System.Text.Json.
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONObject
    {
        readonly JsonElement root;

        JSONObject(JsonElement root) { this.root = root; }

        public static JSONObject Parse(string text) => new JSONObject(JsonDocument.Parse(text).RootElement);

        public string GetString(string key) => root.TryGetProperty(key, out JsonElement v) ? v.ToString() : string.Empty;

        public double GetNumber(string key) => root.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetDouble() : 0;
    }
}
