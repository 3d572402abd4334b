/*
 * Checks an e-mail address during data-annotation validation through the shared EmailValidator,
 * and reports a failure under the property's display name.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Validators;

namespace Bratalor.Central.Cloud.Shared.Validation;

/// <summary>
///     Accepts an e-mail address that System.Net.Mail can parse
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ValidateEmailAddressAttribute : ValidationAttribute
{
    /// <summary>
    /// A null value passes, so only a value that is present is checked; a non-string value reaches
    /// EmailValidator as null.
    /// </summary>
    protected override ValidationResult IsValid(object value, ValidationContext validationContext) =>
        value == null || EmailValidator.IsValid(value as string)
            ? ValidationResult.Success
            : new ValidationResult($"{validationContext.DisplayName} is not a valid email address.");
}
