/*
 * Builds the associate confirmation link from the configured portal base URL, putting the account
 * id, associate id, a token derived from the configured secret, and the email into the query
 * string.
 */
using Bratalor.Insights.Cloud.Domain.Associate.Models;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;

// ReSharper disable once CheckNamespace
namespace Bratalor.Insights.Cloud.Domain.Associate
{
    public class AssociateInvitationUrlCalculator
    {
        private readonly ICustomerPortalConfiguration customerPortalConfiguration;


        public AssociateInvitationUrlCalculator(ICustomerPortalConfiguration customerPortalConfiguration)
        {
            this.customerPortalConfiguration = customerPortalConfiguration;
        }


        public string Calculate(string associateId, string accountId, string email)
        {
            string token = AssociateInvitationTokenCalculator.Calculate(associateId, customerPortalConfiguration.AssociateInvitationTokenSecret);

            // Only the email is URI-escaped here, and a null email becomes an empty email
            // parameter rather than failing.
            return $"{customerPortalConfiguration.BaseUrl}/confirm-associate?aid={accountId}&associateid={associateId}&token={token}&email={Uri.EscapeDataString(email ?? string.Empty)}";
        }


        public string Calculate(AssociateModel associate)
        {
            // Forwards the model's id, account id and invitation email in the order the string
            // overload expects.
            return Calculate(associate.Id, associate.AccountId, associate.InviationEmail);
        }
    }
}
