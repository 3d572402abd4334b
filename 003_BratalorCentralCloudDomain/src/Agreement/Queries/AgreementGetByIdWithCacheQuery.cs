/*
 * Query that selects one agreement by id, with the same shape as AgreementGetByIdQuery.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Agreement.Queries
{
    public class AgreementGetByIdWithCacheQuery
    {
        [Identifier("Agreements")]
        public string Id { get; set; }
    }
}
