/*
 * Carries three license status flags to set on a subscription.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

public class SubscriptionChangeLicenseErrorPropertiesRequest : ISubscriptionRequest
{
    /// <summary>
    /// Each flag is set to false here, so any flag the caller leaves unset is sent as false.
    /// </summary>
    public SubscriptionChangeLicenseErrorPropertiesRequest()
    {
        LicenseError = false;
        WaitingOnCredentials = false;
        WaitingOnPrescription = false;
    }

    public bool LicenseError { get; set; }

    public bool WaitingOnCredentials { get; set; }

    public bool WaitingOnPrescription { get; set; }
}
