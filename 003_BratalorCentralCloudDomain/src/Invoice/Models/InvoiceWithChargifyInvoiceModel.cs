/*
 * Pairs this domain's invoice with a Chargify invoice model. The alias separates the two types
 * that are both named InvoiceModel.
 */
using ChargifyInvoice = Bratalor.Chargify.Domain.Invoice.Models.InvoiceModel;

namespace Bratalor.Central.Cloud.Domain.Invoice.Models
{
    public class InvoiceWithChargifyInvoiceModel
    {
        public InvoiceModel Invoice { get; set; }
        public ChargifyInvoice ChargifyInvoice { get; set; }
    }
}
