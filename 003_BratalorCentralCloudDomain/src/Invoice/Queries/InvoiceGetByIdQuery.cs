namespace Bratalor.Central.Cloud.Domain.Invoice.Queries
{
    /// <summary>
    /// Query used for the read operation get by ID
    /// </summary>
    public class InvoiceGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the item ID for the item to read
        /// </summary>
        public string Id { get; set; }
    }
}
