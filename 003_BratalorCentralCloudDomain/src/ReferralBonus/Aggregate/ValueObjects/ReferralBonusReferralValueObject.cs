/*
 * Wraps a referral model, requiring both the registration id and the customer id to pass the
 * required-string check. The registration id is validated first, so when both are invalid the
 * exception names RegistrationId. The private constructor leaves both fields null and skips
 * validation.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Aggregate.ValueObjects;

public class ReferralBonusReferralValueObject
{
    private string customerId;
    private string registrationId;

    public ReferralBonusReferralValueObject(ReferralBonusReferralModel model)
    {
        RegistrationId = model.RegistrationId;
        CustomerId = model.CustomerId;
    }

    private ReferralBonusReferralValueObject()
    {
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

    public string RegistrationId
    {
        get => registrationId;
        private set
        {
            RequiredStringValidator.Validate(value, nameof(RegistrationId));
            registrationId = value;
        }
    }
}
