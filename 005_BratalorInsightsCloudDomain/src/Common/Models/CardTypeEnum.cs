/*
 * Payment card brands, plus Unknown for any brand outside the four that are listed.
 */
namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public enum CardTypeEnum
    {
        MasterCard,
        Visa,
        AmericanExpress,
        Discover,
        Unknown
    }
}
