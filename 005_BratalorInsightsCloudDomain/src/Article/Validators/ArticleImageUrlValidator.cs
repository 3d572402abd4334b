/*
 * Validates an article image URL by checking its URL form, then that it is a required string, then
 * the extension of its path.
 */
using System.IO;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Common.Validators;

namespace Bratalor.Insights.Cloud.Domain.Article.Validators
{
    public static class ArticleImageUrlValidator
    {
        public static void Validate(string value, string paramName = null)
        {
            if (paramName == null)
            {
                paramName = "articleImagUrl";
            }

            UrlValidator.Validate(value, paramName);
            RequiredStringValidator.Validate(value, paramName);

            ArticleImageFileExtensionValidator.Validate(Path.GetExtension(value), paramName);
        }
    }
}
