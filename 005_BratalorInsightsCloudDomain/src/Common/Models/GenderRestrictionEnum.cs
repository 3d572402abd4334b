/*
 * Two gender restrictions; no member stands for no restriction, so that case must be expressed
 * another way.
 */
namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public enum GenderRestrictionEnum
    {
        MalesOnly,
        FemalesOnly
    }
}
