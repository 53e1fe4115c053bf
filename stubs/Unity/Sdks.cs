// Stand-ins for the AppsFlyer tracking SDK and for the Adjust SDK's AdjustUtils and JSON helpers
// (on System.Text.Json).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Writes AppsFlyer calls to the Unity log and reads Adjust JSON with System.Text.Json.
/// setAppsFlyerKey and setIsDebug do nothing here, and init and trackRichEvent only log a line,
/// where the AppsFlyer SDK starts tracking and sends the event to AppsFlyer.
/// </summary>
public static class AppsFlyer
{
    public static string appId { get; private set; }

    public static void setAppsFlyerKey(string key) { }
    public static void setIsDebug(bool debug) { }
    public static void setAppID(string id) => appId = id;
    public static void init(string key) => Debug.Log("[appsflyer] init " + key + " for " + appId);

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) =>
        Debug.Log("[appsflyer] " + eventName + " " + string.Join(",", eventValues.Select(kv => kv.Key + "=" + kv.Value)));
}

namespace com.adjust.sdk
{
    public class JSONNode
    {
        internal readonly JsonElement element;
        internal JSONNode(JsonElement element) { this.element = element; }

        /// <summary>The member of that name, or null.</summary>
        public JSONNode this[string key] =>
            element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement v) ? new JSONNode(v) : null;

        public JSONNode AsObject => element.ValueKind == JsonValueKind.Object ? this : null;
        public string Value => element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
    }

    public static class JSON
    {
        /// <summary>Null for text that is not JSON.</summary>
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            try { return new JSONNode(JsonDocument.Parse(text).RootElement.Clone()); }
            catch (JsonException) { return null; }
        }
    }

    public static class AdjustUtils
    {
        public const string KeyAdid = "adid", KeyMessage = "message", KeyTimestamp = "timestamp",
            KeyWillRetry = "willRetry", KeyJsonResponse = "jsonResponse";

        public static string TryGetValue(Dictionary<string, string> map, string key) =>
            map.TryGetValue(key, out string value) ? value : null;

        public static string GetJsonString(JSONNode node, string key) => node[key]?.Value;

        /// <summary>Nested objects become dictionaries; other values their text.</summary>
        public static void WriteJsonResponseDictionary(JSONNode obj, Dictionary<string, object> dict)
        {
            foreach (JsonProperty p in obj.element.EnumerateObject())
            {
                var node = new JSONNode(p.Value);
                if (node.AsObject == null) { dict[p.Name] = node.Value; continue; }
                var inner = new Dictionary<string, object>();
                WriteJsonResponseDictionary(node, inner);
                dict[p.Name] = inner;
            }
        }

        public static string GetJsonResponseCompact(Dictionary<string, object> dict) =>
            dict == null ? "" : JsonSerializer.Serialize(dict);
    }
}
