using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Invoice.Queries
{
    /// <summary>
    /// Query used for the read operation get all Chargify Legacy Summaries
    /// </summary>
    public class InvoiceGetAllLegacySummariesQuery
    {
        /// <summary>
        /// Gets or sets the subscription ID filter for the query
        /// </summary>
        [Required]
        public string SubscriptionId { get; set; }
    }
}
