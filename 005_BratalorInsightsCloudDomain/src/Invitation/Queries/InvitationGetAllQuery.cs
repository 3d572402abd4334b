/*
 * Carries the filters for listing one account's invitations; paging is on unless a caller turns it
 * off.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Queries
{
    /// <summary>
    /// The invitations of an account, filtered by the fields that are set.
    /// </summary>
    [Identifier("Invitations")]
    public class InvitationGetAllQuery
    {
        public InvitationGetAllQuery()
        {
            // A caller must set Paged to false to ask for an unpaged list.
            this.Paged = true;
        }

        [Identifier("Accounts")]
        public string AccountId { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public bool Paged { get; set; }

        public string ClientId { get; set; }

        public string ProspectiveClientEmail { get; set; }

        /// <summary>
        /// Statuses filters the list by invitation status.
        /// </summary>
        public IEnumerable<InvitationStatusEnum> Statuses { get; set; }
    }
}
