namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    /// <summary>
    /// The gender and age a question or item is limited to; unset parts do not restrict.
    /// </summary>
    public class ClientRestrictionsModel
    {
        public GenderRestrictionEnum? GenderRestriction { get; set; }

        public AgeRestrictionModel AgeRestriction { get; set; }
    }
}
