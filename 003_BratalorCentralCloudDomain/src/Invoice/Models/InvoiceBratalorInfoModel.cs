using Bratalor.Address.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Invoice.Models
{
    /// <summary>
    /// The seller's contact details printed on an invoice.
    /// </summary>
    public class InvoiceBratalorInfoModel
    {
        public StreetAddressModel Address { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string Url { get; set; }
    }
}
