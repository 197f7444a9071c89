// Stands in for Leguar.TotalJSON's JArray: a JSON array read through System.Text.Json.
using System;
using System.Text.Json.Nodes;

namespace Leguar.TotalJSON
{
    public class JArray
    {
        private readonly JsonArray node;

        internal JArray(JsonArray node)
        {
            this.node = node;
        }

        // Throws when the text is not valid JSON or is not an array.
        public static JArray ParseString(string jsonString)
        {
            JsonArray array = JsonNode.Parse(jsonString) as JsonArray;
            if (array == null) throw new FormatException("JSON text is not an array");
            return new JArray(array);
        }

        // Throws when an element is not a JSON object.
        public JSON[] AsJSONArray()
        {
            var result = new JSON[node.Count];
            for (int i = 0; i < result.Length; i++)
            {
                JsonObject obj = node[i] as JsonObject;
                if (obj == null) throw new InvalidCastException("Element " + i + " of the array is not a JSON object");
                result[i] = new JSON(obj);
            }
            return result;
        }
    }
}
