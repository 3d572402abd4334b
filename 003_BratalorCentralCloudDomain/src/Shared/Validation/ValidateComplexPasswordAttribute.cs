using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Validators;

namespace Bratalor.Central.Cloud.Shared.Validation;

/// <summary>
///     Accepts a password of at least 8 characters with a digit, an upper-case and a lower-case letter
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ValidateComplexPasswordAttribute : ValidationAttribute
{
    protected override ValidationResult IsValid(object value, ValidationContext validationContext) =>
        value == null || PasswordValidator.IsValid(value as string)
            ? ValidationResult.Success
            : new ValidationResult($"{validationContext.DisplayName} is not a valid password.");
}
