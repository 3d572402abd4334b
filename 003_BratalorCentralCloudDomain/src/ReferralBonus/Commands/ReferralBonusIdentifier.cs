/*
 * Identifies a referral-bonus aggregate. Constructors build an empty identifier, an id-only
 * identifier, or one with both id and ETag; only the last sets ETag.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Commands;

public class ReferralBonusIdentifier : AggregateIdentifier
{
    public ReferralBonusIdentifier()
    {
    }

    public ReferralBonusIdentifier(string id)
    {
        Id = id;
    }

    public ReferralBonusIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    /// <summary>Gets or sets the identifier.</summary>
    /// <value>The identifier.</value>
    [Identifier("ReferralBonuses")]
    public sealed override string Id { get; set; }
}
