// Stands in for Leguar.TotalJSON's JSON: a JSON object read through System.Text.Json, keys kept in order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Leguar.TotalJSON
{
    public class JSON
    {
        internal static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly JsonObject node;

        internal JSON(JsonObject node)
        {
            this.node = node;
        }

        // Throws when the text is not valid JSON or is not an object.
        public static JSON ParseString(string jsonString)
        {
            JsonObject obj = JsonNode.Parse(jsonString) as JsonObject;
            if (obj == null) throw new FormatException("JSON text is not an object");
            return new JSON(obj);
        }

        public bool ContainsKey(string key)
        {
            return node.ContainsKey(key);
        }

        // A number, or a string that holds an integer.
        public int GetInt(string key)
        {
            JsonValue value = GetValue(key, "an int");
            switch (value.GetValueKind())
            {
                case JsonValueKind.Number:
                    return value.GetValue<int>();
                case JsonValueKind.String:
                    return int.Parse(value.GetValue<string>(), NumberStyles.Integer, CultureInfo.InvariantCulture);
                default:
                    throw WrongType(key, "an int");
            }
        }

        // A string gives its value, a number or boolean its JSON text, null gives null.
        public string GetString(string key)
        {
            JsonNode item = Get(key);
            if (item == null) return null;
            JsonValue value = item as JsonValue;
            if (value == null) throw WrongType(key, "a string");
            if (value.GetValueKind() == JsonValueKind.String) return value.GetValue<string>();
            return value.ToJsonString();
        }

        // Only true or false; anything else throws.
        public bool GetBool(string key)
        {
            JsonValue value = GetValue(key, "a bool");
            JsonValueKind kind = value.GetValueKind();
            if (kind != JsonValueKind.True && kind != JsonValueKind.False) throw WrongType(key, "a bool");
            return kind == JsonValueKind.True;
        }

        public JSON GetJSON(string key)
        {
            JsonObject obj = Get(key) as JsonObject;
            if (obj == null) throw WrongType(key, "a JSON object");
            return new JSON(obj);
        }

        // Compact JSON text, keys in their original order.
        public string CreateString()
        {
            return node.ToJsonString(WriteOptions);
        }

        private JsonNode Get(string key)
        {
            JsonNode item;
            if (!node.TryGetPropertyValue(key, out item)) throw new KeyNotFoundException("Key \"" + key + "\" not found in JSON object");
            return item;
        }

        private JsonValue GetValue(string key, string expected)
        {
            JsonValue value = Get(key) as JsonValue;
            if (value == null) throw WrongType(key, expected);
            return value;
        }

        private static InvalidCastException WrongType(string key, string expected)
        {
            return new InvalidCastException("Value of key \"" + key + "\" is not " + expected);
        }
    }
}
