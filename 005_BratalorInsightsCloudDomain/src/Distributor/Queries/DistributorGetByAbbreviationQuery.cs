/*
 * Carries a single Abbreviation string for looking up one distributor.
 */
namespace Bratalor.Insights.Cloud.Domain.Distributor.Queries
{
    public class DistributorGetByAbbreviationQuery
    {
        public string Abbreviation { get; set; }
    }
}
