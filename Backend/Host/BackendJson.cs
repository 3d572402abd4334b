/*
 * Shared Newtonsoft settings and serializer write enums as their names and any Stream as one
 * base64 string, which is read back into a MemoryStream; reference loops are skipped rather than
 * thrown on.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Backend.Host;

/// <summary>
/// The JSON of the routes: Newtonsoft, enums as names, streams as base64.
/// </summary>
public static class BackendJson
{
    public static readonly JsonSerializerSettings Settings = new()
    {
        Converters = { new StringEnumConverter(), new Base64StreamConverter() },
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
    };

    public static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

    private class Base64StreamConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => typeof(Stream).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null or any other non-string token gives null; text that is not base64 throws
            // FormatException.
            return reader.Value is string text ? new MemoryStream(Convert.FromBase64String(text)) : null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Reads from the stream's current position to its end and holds all of it in memory
            // before encoding.
            using var copy = new MemoryStream();
            ((Stream)value).CopyTo(copy);
            writer.WriteValue(Convert.ToBase64String(copy.ToArray()));
        }
    }
}
