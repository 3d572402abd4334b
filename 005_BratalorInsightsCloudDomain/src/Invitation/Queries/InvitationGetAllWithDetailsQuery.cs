using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Queries
{
    /// <summary>
    /// A page of invitations, each with its client and program details.
    /// </summary>
    public class InvitationGetAllWithDetailsQuery
    {
        [Required]
        public InvitationGetAllQuery Query { get; set; }
    }
}
