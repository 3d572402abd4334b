/*
 * Identifies a payment profile by its string Id; it can be created empty or with an Id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PaymentProfile.Commands;

public class PaymentProfileIdentifier : AggregateIdentifier
{
    public PaymentProfileIdentifier()
        : base()
    {
    }

    public PaymentProfileIdentifier(string id)
    {
        Id = id;
    }

    [Identifier("PaymentProfiles")]
    public override sealed string Id { get; set; }
}
