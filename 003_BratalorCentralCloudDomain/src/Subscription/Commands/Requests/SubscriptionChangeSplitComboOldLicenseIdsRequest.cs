/*
 * Carries the old license ids of a split combo; the sequence may be null.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

using System.Collections.Generic;

public class SubscriptionChangeSplitComboOldLicenseIdsRequest : ISubscriptionRequest
{
    public IEnumerable<string> SplitComboOldLicenseIds { get; set; }
}
