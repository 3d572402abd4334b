/*
 * Stores a cached subscription aggregate: customer, item, schedule dates, frequency, status,
 * amount, currency, state flags and an error message. Its dates, enums, amount and flags are not
 * nullable. Unset values therefore read as DateTime.MinValue, the enum's zero member, 0 or false.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using System;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Models;

public class SubscriptionModel : IAggregateModel
{
    public string Id { get; set; }

    /// <summary>
    /// The only nullable enum in this model.
    /// </summary>
    public SubsidiaryEnum? Subsidiary { get; set; }

    public string CustomerId { get; set; }

    public SubscriptionItemModel Item { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime NextDate { get; set; }

    public SubscriptionFrequencyEnum Frequency { get; set; }

    public SubscriptionStatusEnum Status { get; set; }

    public double Amount { get; set; }

    public bool IsInactive { get; set; }
    
    public bool IsTerminated { get; set; }

    public bool NoCreditCard { get; set; }

    public bool RunSubscription { get; set; }

    public string ErrorMessage { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public CurrencyReferenceModel Currency { get; set; }
}
