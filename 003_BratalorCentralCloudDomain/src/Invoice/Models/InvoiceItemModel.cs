namespace Bratalor.Central.Cloud.Domain.Invoice.Models
{
    /// <summary>
    /// One line of an invoice; Total is the line amount.
    /// </summary>
    public class InvoiceItemModel
    {
        public string Id { get; set; }

        public decimal Quantity { get; set; }

        public string Name { get; set; }

        public decimal Price { get; set; }

        public decimal Total { get; set; }

        public InvoiceItemRevenueRecognitionModel RevenueRecognition { get; set; }

        public long? ChargifyComponentId { get; set; }

        public long? ChargifyProductId { get; set; }

        public bool IsPhysicalProduct { get; set; }
    }
}
