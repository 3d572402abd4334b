/*
 * Filters a paged listing of payment plan imports by creation and modification date windows,
 * process status, financial subscription id and search text. Every filter is nullable, so a query
 * can leave any of them unset.
 */
using System;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Queries
{
    [Identifier("PaymentPlanImports")]
    public class PaymentPlanImportGetAllQuery 
    {
        public PageParametersModel PageParameters { get; set; }
        public DateTime? CreatedOnOrAfter { get; set; }
        public DateTime? CreatedBefore { get; set; }
        public DateTime? ModifiedOnOrAfter { get; set; }
        public DateTime? ModifiedBefore { get; set; }
        public ProcessStatusEnum? Status { get; set; }
        public string FinancialSubscriptionId { get; set; }
        public string SearchText { get; set; }
    }
}
