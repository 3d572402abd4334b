/*
 * Holds one bonus: amount, date, subscription id and currency. The subscription id and currency
 * must pass the required-string check. Amount and date are copied with no range check, so a zero
 * or negative amount is accepted.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Aggregate.ValueObjects;

public class ReferralBonusBonusValueObject
{
    private string currency;
    private string subscriptionId;

    public ReferralBonusBonusValueObject(ReferralBonusBonusModel model)
    {
        SubscriptionId = model.SubscriptionId;
        Amount = model.Amount;
        Date = model.Date;
        // Currency is validated last, so a model with an invalid subscription id throws before its
        // currency is looked at.
        Currency = model.Currency;
    }

    /// <summary>
    /// Presets currency to "USD", which a later currency assignment overrides.
    /// </summary>
    private ReferralBonusBonusValueObject()
    {
        // For Serialization
        currency = "USD";
    }

    public decimal Amount { get; private set; }

    public string Currency
    {
        get => currency;
        private set
        {
            RequiredStringValidator.Validate(value, nameof(Currency));
            currency = value;
        }
    }

    public DateTime Date { get; private set; }

    public string SubscriptionId
    {
        get => subscriptionId;
        private set
        {
            RequiredStringValidator.Validate(value, nameof(SubscriptionId));
            subscriptionId = value;
        }
    }
}
