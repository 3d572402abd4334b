namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Change legacy Id for a <see cref="Distributor"/>.
    /// </summary>
    public class DistributorChangeLegacyIdRequest : IDistributorRequest
    {
        /// <summary>
        /// Legacy Id
        /// </summary>
        public string LegacyId { get; set; }
    }
}
