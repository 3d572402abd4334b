/*
 * Kinds of account credit transaction. With no explicit values, the members take 0 through 6 in
 * declared order.
 */
namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    public enum AccountCreditTransactionTypeEnum
    {
        Adjustment,
        AppliedToInvoice,
        CreditNote,
        Initial,
        InvoiceTooLarge,
        InvoiceTooSmall,
        UnspentReceiverCredit
    }
}
