using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// The products of a distributor the client can scan, leaving out one program.
    /// </summary>
    public class ClientGetScanProductsQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public string Id { get; set; }

        public string DistributorId { get; set; }

        public string ExcludedProgramId { get; set; }

        public bool Remote { get; set; }

        public string Language { get; set; }
    }
}
