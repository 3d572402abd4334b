// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain;

/// <summary>
/// Checks that a required string has a value: null throws ArgumentNullException, empty or white space
/// throws ArgumentException. Returns the value unchanged. Usable as `value.Validate(name)` too.
/// </summary>
public static class RequiredStringValidator
{
    public static string Validate(this string value, string name = null)
    {
        name ??= "value";
        if (value == null)
            throw new ArgumentNullException(name, $"{name} is required.");
        if (string.IsNullOrWhiteSpace(value))
            throw new ArgumentException($"{name} must not be empty.", name);
        return value;
    }
}
