/*
 * Identifies the customer on an invoice by a required id and name summary.
 */
using System.ComponentModel.DataAnnotations;

using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Invoice.Models
{
    public class InvoiceCustomerModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public PersonNameSummaryModel Name { get; set; }

        /// <summary>
        /// Optional, with no Required attribute, so validation accepts null here.
        /// </summary>
        public string Company { get; set; }
    }
}
