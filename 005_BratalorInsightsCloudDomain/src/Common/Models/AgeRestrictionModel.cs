namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    /// <summary>
    /// The ages, in years, an item is limited to; both bounds are inclusive and either may be unset.
    /// </summary>
    public class AgeRestrictionModel
    {
        public double? MinimumAllowedAge { get; set; }

        public double? MaximumAllowedAge { get; set; }
    }
}
