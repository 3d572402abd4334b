/*
 * Carries paging and optional filters for listing Insights account imports. The query handler
 * hands it to the reader unchanged, then fills the derived values on each item of the page it gets
 * back.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Queries
{
    /// <summary>
    /// Filters for listing Insights account imports; null fields apply no filter.
    /// </summary>
    [Identifier("InsightsAccountImports")]
    public class InsightsAccountImportGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }
        public string CustomerId { get; set; }
        public string SubscriptionId { get; set; }
        public DateTime? CreatedOnOrAfter { get; set; }
        public DateTime? CreatedBefore { get; set; }
        public DateTime? ModifiedOnOrAfter { get; set; }
        public DateTime? ModifiedBefore { get; set; }
        public ProcessStatusEnum? Status { get; set; }
        public string SearchText { get; set; }
    }
}
