/*
 * Builds a referral-bonus aggregate from an identifier and an add request. It copies the id,
 * customer id and type, and wraps the nested bonus and referral models in value objects. The
 * private setters validate every value except Type, so an incomplete request makes construction
 * throw.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Aggregate;

public class ReferralBonusAggregate : IAggregate
{
    private ReferralBonusBonusValueObject bonus;
    private string customerId;
    private ReferralBonusReferralValueObject referral;

    public ReferralBonusAggregate(ReferralBonusIdentifier identifier, ReferralBonusAddRequest request)
    {
        Id = identifier.Id;
        CustomerId = request.CustomerId;
        // A null request.Bonus becomes a null assignment, which the setter turns into
        // ArgumentNullException, so the aggregate never holds a null bonus; Referral on the next
        // line behaves the same.
        Bonus = request.Bonus == null ? null : new ReferralBonusBonusValueObject(request.Bonus);
        Referral = request.Referral == null ? null : new ReferralBonusReferralValueObject(request.Referral);
        Type = request.Type;
    }

    /// <summary>
    /// Leaves every field unset and skips all setter validation.
    /// </summary>
    private ReferralBonusAggregate()
    {
    }

    public ReferralBonusBonusValueObject Bonus
    {
        get => bonus;
        private set => bonus = value ?? throw new ArgumentNullException(nameof(Bonus));
    }

    public string CustomerId
    {
        get => customerId;
        private set
        {
            RequiredStringValidator.Validate(value, nameof(CustomerId));
            customerId = value;
        }
    }

    [Identifier("ReferralBonuses")]
    public string Id { get; private set; }

    public ReferralBonusReferralValueObject Referral
    {
        get => referral;
        private set => referral = value ?? throw new ArgumentNullException(nameof(Referral));
    }

    public ReferralBonusTypeEnum Type { get; private set; }
}
