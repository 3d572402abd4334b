/*
 * Defines three subscription enums. Two of them pin explicit values 0 and 1, while the sort enum
 * uses default numbering, so its first member is 0.
 */
#nullable enable

namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    public enum SubscriptionPaymentFrequencyEnum
    {
        Month = 0,
        Year = 1
    }

    public enum SubscriptionSortEnum
    {
        LastModifiedDate,
        CreatedDate
    }

    public enum SubscriptionUpgradeMethodEnum
    {
        TerminateAndKeepRenewalDateAndRemoveSetupFee = 0,
        CancelAndRemoveSetupFeeAndChargeForFirstMonth = 1
    }
}
