using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Shared.Validation;

/// <summary>
///     Accepts an uploaded file that one of the given modes allows; no file is valid.
///     Both modes take image files only (png, jpeg, gif, bmp, webp) of at most 10 MB.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ValidateFileToUploadModelAttribute : ValidationAttribute
{
    private const long MaxLength = 10 * 1024 * 1024;
    private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".webp" };

    public ValidateFileToUploadModelAttribute(params EnumFileSizeAndExtensionValidationMode[] modes)
    {
        Modes = modes;
    }

    public EnumFileSizeAndExtensionValidationMode[] Modes { get; }

    protected override ValidationResult IsValid(object value, ValidationContext validationContext)
    {
        if (value is not UploadedFileModel file)
        {
            return ValidationResult.Success;
        }

        var isImage = (file.ContentType?.StartsWith("image/", StringComparison.OrdinalIgnoreCase) ?? false)
            || ImageExtensions.Contains(Path.GetExtension(file.FileName ?? string.Empty).ToLowerInvariant());
        if (Modes.Length > 0 && isImage && (file.Content?.LongLength ?? 0) <= MaxLength)
        {
            return ValidationResult.Success;
        }

        return new ValidationResult($"{validationContext.DisplayName} is not an allowed image file.");
    }
}
