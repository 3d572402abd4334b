using System;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Chargify.Domain.Common.Models;
using Bratalor.Chargify.Domain.Invoice.Models;

namespace Bratalor.Central.Cloud.Domain.Invoice.Queries
{
    /// <summary>
    /// Query used for the read operation get all
    /// </summary>
    public class InvoiceGetAllSummariesQuery
    {
        /// <summary>
        /// Creates a new instance of the <see cref="InvoiceGetAllSummariesQuery"/> class.
        /// </summary>
        public InvoiceGetAllSummariesQuery()
        {
            // Results are paged by default, so callers must set this to false to get everything.
            this.Paged = true;
        }

        /// <summary>
        /// Gets or sets whether the results should be paged
        /// </summary>
        public bool Paged { get; set; }

        /// <summary>
        /// Gets or sets the page parameters to use for the data query
        /// </summary>
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Gets or sets the customer ID filter for the query
        /// </summary>
        public string CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the subscription ID filter for the query
        /// </summary>
        public string SubscriptionId { get; set; }

        /// <summary>
        /// Gets or sets the date field to apply to the date filter for the query
        /// </summary>
        public InvoiceDateFieldEnum? DateField { get; set; }

        /// <summary>
        /// Gets or sets the date filter start date and time for the query
        /// </summary>
        public DateTime? StartDateTime { get; set; }

        /// <summary>
        /// Gets or sets the date filter end date and time for the query
        /// </summary>
        public DateTime? EndDateTime { get; set; }

        /// <summary>
        /// Gets or sets the sort order for the query
        /// </summary>
        public SortEnum? Sort { get; set; }
    }
}
