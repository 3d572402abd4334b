// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZettaVision.CloudCore.Domain.JsonConverters;

/// <summary>
/// Reads a bool from true/false, a number (non-zero is true) or a string ("true", "yes", "y", "1" and "on" are
/// true, any case; an empty string is false). Writes a plain JSON bool.
/// </summary>
public class CustomBooleanConverter : JsonConverter<bool>
{
    public override bool Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        switch (reader.TokenType)
        {
            case JsonTokenType.True:
                return true;
            case JsonTokenType.False:
            case JsonTokenType.Null:
                return false;
            case JsonTokenType.Number:
                return reader.GetDouble() != 0;
            case JsonTokenType.String:
                var text = reader.GetString()?.Trim().ToLowerInvariant();
                if (string.IsNullOrEmpty(text))
                    return false;
                if (text is "true" or "yes" or "y" or "1" or "on")
                    return true;
                if (text is "false" or "no" or "n" or "0" or "off")
                    return false;
                throw new JsonException($"'{text}' is not a boolean.");
            default:
                throw new JsonException($"Unexpected token {reader.TokenType} for a boolean.");
        }
    }

    public override void Write(Utf8JsonWriter writer, bool value, JsonSerializerOptions options)
    {
        writer.WriteBooleanValue(value);
    }
}
