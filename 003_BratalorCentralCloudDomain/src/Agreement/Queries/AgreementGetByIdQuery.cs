/*
 * Query that selects a single agreement by its id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Agreement.Queries
{
    public class AgreementGetByIdQuery
    {
        [Identifier("Agreements")]
        public string Id { get; set; }
    }
}
