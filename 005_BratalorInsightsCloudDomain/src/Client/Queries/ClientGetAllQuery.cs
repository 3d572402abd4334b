/*
 * Carries the filters for listing an account's clients, and does no filtering itself. Its only
 * logic is the constructor, which turns paging on.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// The clients of an account, filtered by the fields that are set.
    /// </summary>
    [Identifier("Clients")]
    public class ClientGetAllQuery
    {
        public ClientGetAllQuery()
        {
            // Paged starts as true, so a query built with new returns pages unless the caller sets
            // it to false.
            this.Paged = true;
        }

        [Identifier("Accounts")]
        public string AccountId { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public bool Paged { get; set; }

        public IEnumerable<string> Ids { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// Nullable, so this flag has three states: null, true and false.
        /// </summary>
        public bool? Archived { get; set; }

        public string ParentId { get; set; }

        public bool? HasParentId { get; set; }

        public string ReferredByClientId { get; set; }

        public bool? HasReferredByClientId { get; set; }

        public bool? HasRemoteClient { get; set; }

        public string RemoteClientAccountId { get; set; }

        public string RemoteClientId { get; set; }

        /// <summary>
        /// CreatedBefore, LinkedOnOrAfter and LinkedBefore are nullable, so each date bound can be
        /// left unset on its own.
        /// </summary>
        public DateTime? CreatedBefore { get; set; }

        public DateTime? LinkedOnOrAfter { get; set; }

        public DateTime? LinkedBefore { get; set; }

        public string NotLinkedWithAccountId { get; set; }
    }
}
