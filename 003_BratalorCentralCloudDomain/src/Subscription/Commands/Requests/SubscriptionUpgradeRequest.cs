/*
 * Carries the target software product, an optional library name and the upgrade method.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Subscription.Models;

public class SubscriptionUpgradeRequest : ISubscriptionRequest
{
    [Required]
    public string SoftwareProductId { get; set; }

    public string LibraryName { get; set; }

    /// <summary>
    /// As a non-nullable enum, Method always holds a value, zero when omitted, so the required
    /// check cannot fail on it.
    /// </summary>
    [Required]
    public SubscriptionUpgradeMethodEnum Method { get; set; }
}
