// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZettaVision.CloudCore.Domain.JsonConverters;

/// <summary>
/// Reads a nullable date from a string in any invariant-culture date form (an empty string or null gives null;
/// a time without zone is taken as UTC). Writes ISO 8601 ("o"), or null.
/// </summary>
public class CustomDateTimeConverter : JsonConverter<DateTime?>
{
    public override bool HandleNull => true;

    public override DateTime? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Null)
            return null;
        if (reader.TokenType != JsonTokenType.String)
            throw new JsonException($"Unexpected token {reader.TokenType} for a date.");

        var text = reader.GetString();
        if (string.IsNullOrWhiteSpace(text))
            return null;
        if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var value))
            return value;
        throw new JsonException($"'{text}' is not a date.");
    }

    public override void Write(Utf8JsonWriter writer, DateTime? value, JsonSerializerOptions options)
    {
        if (value == null)
            writer.WriteNullValue();
        else
            writer.WriteStringValue(value.Value.ToString("o", CultureInfo.InvariantCulture));
    }
}
