using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Invoice.Queries
{
    /// <summary>
    /// Query used for the read operation get a legacy chargify invoice by id
    /// </summary>
    public class InvoiceGetLegacyByIdQuery
    {
        /// <summary>
        /// Gets or sets the ID of the chargify legacy customer the invoice belongs to
        /// </summary>
        [Required]
        public string LegacyCustomerId { get; set; }

        /// <summary>
        /// Gets or sets the unique ID of the chargify legacy invoice 
        /// </summary>
        [Required]
        public string LegacyId { get; set; }
    }
}
