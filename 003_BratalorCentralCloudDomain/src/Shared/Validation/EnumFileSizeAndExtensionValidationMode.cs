namespace Bratalor.Central.Cloud.Shared.Validation;

/// <summary>
///     The kinds of file an upload may be
/// </summary>
public enum EnumFileSizeAndExtensionValidationMode
{
    AllowImage,
    AllowImageWithSpecificResolution
}
