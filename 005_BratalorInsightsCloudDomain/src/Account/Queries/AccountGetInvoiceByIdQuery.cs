/*
 * Request object carrying an Id and an InvoiceId, neither marked Required.
 */
namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetInvoiceByIdQuery
    {
        public string Id { get; set; }

        public string InvoiceId { get; set; }
    }
}
