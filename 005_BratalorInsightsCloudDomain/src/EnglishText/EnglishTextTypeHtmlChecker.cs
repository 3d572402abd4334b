/*
 * Extension on EnglishTextTypeEnum that returns true only for distributor product long
 * descriptions, virtual item long descriptions and email template bodies.
 */
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Insights.Cloud.Domain.EnglishText
{
    public static class EnglishTextTypeHtmlChecker
    {
        public static bool IsTypeHtml(this EnglishTextTypeEnum type) => type == EnglishTextTypeEnum.DistributorProductLongDescription || type == EnglishTextTypeEnum.VirtualItemLongDescription || type == EnglishTextTypeEnum.EmailTemplateBody;
    }
}
