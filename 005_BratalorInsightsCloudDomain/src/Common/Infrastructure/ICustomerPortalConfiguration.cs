#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface ICustomerPortalConfiguration
    {
        /// <summary>
        /// Root address of the customer portal.
        /// </summary>
        string BaseUrl { get; }

        /// <summary>
        /// Secret mixed into the token of an associate invitation link.
        /// </summary>
        string AssociateInvitationTokenSecret { get; }

        /// <summary>
        /// Salt mixed into the token of a client invitation link.
        /// </summary>
        string InvitationTokenSalt { get; }

        /// <summary>
        /// Salt mixed into the token of an account's schedule link.
        /// </summary>
        string ClientCreateTokenSalt { get; }

        /// <summary>
        /// Salt mixed into the token of an appointment confirmation link.
        /// </summary>
        string AppointmentConfirmationTokenSalt { get; }

        /// <summary>
        /// Salt mixed into the token with which a client opens its own links.
        /// </summary>
        string ClientTokenSalt { get; }

        /// <summary>
        /// Secret mixed into the code texted to verify a phone number.
        /// </summary>
        string TextVerificationSecret { get; }

        /// <summary>
        /// Key mixed into the token with which a program run's links are opened.
        /// </summary>
        string ProgramRunTokenKey { get; }
    }
}
