/*
 * Wraps an invitation link in a single Url string.
 */
namespace Bratalor.Insights.Cloud.Domain.Associate.Models
{
    public class AssociateInvitationUrlModel
    {
        public string Url {get; set;}
    }
}
