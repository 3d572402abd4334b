/*
 * Holds the filter, paging and sort options for listing program runs in an account. The count
 * query and the details query wrap it. The class is tagged with the program run container name,
 * and AccountId with the account container name.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using System;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Queries
{
    [Identifier(ProgramRunModelDataContainer.ContainerName)]
    public class ProgramRunGetAllQuery
    {
        /// <summary>
        /// Paged starts as true, and a new query keeps that value unless a caller sets it to false.
        /// </summary>
        public ProgramRunGetAllQuery() {Paged=true;}
        [Identifier(AccountModelDataContainer.ContainerName)]
        public string AccountId { get; set; }
        public PageParametersModel PageParameters { get; set; }
        public string ClientId { get; set; }
        public string ProgramId { get; set; }
        public DateTime? CreatedOnOrAfter { get; set; }
        public DateTime? CreatedBefore { get; set; }
        public DateTime? StartedOnOrAfter { get; set; }
        public DateTime? StartedBefore { get; set; }
        /// <summary>
        /// These nullable flags stay null unless a caller sets them, so an unset flag can be told
        /// apart from an explicit false.
        /// </summary>
        public bool? Archived { get; set; }
        public bool? Remote { get; set; }
        public bool? HasStartDate { get; set; }
        public bool? HasCompletedDate { get; set; }

        public string ClientParentId { get; set; }
        public bool? HasClientParentId { get; set; }

        public bool? IsProfessionalClient { get; set; }

        public string ProspectiveClientEmail { get; set; }

        public bool? HasClientId { get; set; }

        public bool Paged { get; set; }
        public ProgramRunSortByEnum? SortBy { get; set; }
    }
}
