/*
 * Query parameters for a get-all request; the constructor sets OnlyUnmapped to false, and callers
 * may switch it on before sending.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Queries
{
    public class ChargifyInsightsDistributorGetAllInsightsDistributors
    {
        public ChargifyInsightsDistributorGetAllInsightsDistributors()
        {
            this.OnlyUnmapped = false;
        }

        public bool OnlyUnmapped { get; set; }
    }
}
