/*
 * Carries the referral model to set; it may be null because no attribute requires it.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

using Bratalor.Central.Cloud.Domain.Subscription.Models;

public class SubscriptionChangeReferralRequest : ISubscriptionRequest
{
    public SubscriptionMetadataReferralModel Referral { get; set; }
}
