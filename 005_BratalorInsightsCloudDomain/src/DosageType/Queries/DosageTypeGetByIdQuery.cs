/*
 * Asks for one dosage type by Id; a Language other than empty or en selects translated names.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Queries
{
    public class DosageTypeGetByIdQuery
    {
        [Identifier("DosageTypes")]
        public string Id { get; set; }

        public string Language { get; set; }
    }
}
