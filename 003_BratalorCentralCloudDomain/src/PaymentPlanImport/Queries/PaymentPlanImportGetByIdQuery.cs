/*
 * Selects a single payment plan import by its Id, tagged with the PaymentPlanImports identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Queries
{
    public class PaymentPlanImportGetByIdQuery
    {
        /// <summary>
        /// PaymentPlanImport Id
        /// </summary>
        [Identifier("PaymentPlanImports")]
        public string Id { get; set; }
    }
}
