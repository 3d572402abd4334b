/*
 * Checks that an image file extension is present and is one of five allowed extensions, ignoring
 * case, and throws ArgumentException otherwise.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Article.Validators
{
    public static class ArticleImageFileExtensionValidator
    {
        public static void Validate(string fileExtension, string paramName = null)
        {
            if (paramName == null)
            {
                // This default name appears only in the rejection message; the presence check
                // below always reports "fileExtension".
                paramName = "articleImagUrlFileExtension";
            }

            RequiredStringValidator.Validate(fileExtension, "fileExtension");

            var allowedExtensions = new HashSet<string>()
            {
                ".jpg",
                ".jpeg",
                ".png",
                ".gif",
                ".svg",
            };

            // The allowed values include the leading dot and are lowercase, so ".PNG" passes after
            // lowercasing while "png" without a dot, or ".webp", is rejected with the allowed list
            // joined into the message.
            if (!allowedExtensions.Contains(fileExtension.ToLowerInvariant()))
            {
                throw new ArgumentException(
                    paramName + " cannot be " + fileExtension +
                    ". It must one of these " + string.Join(", ", allowedExtensions) + ".");
            }
        }
    }
}
