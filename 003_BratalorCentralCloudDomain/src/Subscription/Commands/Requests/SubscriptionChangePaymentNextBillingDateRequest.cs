/*
 * Carries the next billing date; if it is never set it holds DateTime.MinValue.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

using System;

public class SubscriptionChangePaymentNextBillingDateRequest : ISubscriptionRequest
{
    public DateTime NextBillingDate { get; set; }
}
