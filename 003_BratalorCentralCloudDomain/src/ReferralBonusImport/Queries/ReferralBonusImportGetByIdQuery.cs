/*
 * Names the one import to fetch, and the orchestration fills Id from ReferralBonusIdCalculator.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Queries
{
    public class ReferralBonusImportGetByIdQuery
    {
        [Identifier("ReferralBonusImports")]
        public string Id { get; set; }
    }
}
