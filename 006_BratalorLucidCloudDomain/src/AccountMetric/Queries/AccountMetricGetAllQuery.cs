/*
 * Filter, sort and paging options for listing account metrics. By default the results are paged
 * and the most recently modified come first.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Queries
{
    [Identifier("AccountMetrics")]
    public class AccountMetricGetAllQuery
    {
        public AccountMetricGetAllQuery()
        {
            OrderBy = AccountMetricOrderByEnum.LastModifiedDate;
            OrderByDirection = OrderByDirectionEnum.Desc;
            // With Paged left true, one page is read using PageParameters. Setting it to false
            // makes the query handler require Ids and fetch every match.
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }
        public DateTime? AsOfOnOrAfter { get; set; }
        public DateTime? AsOfBefore { get; set; }
        public DateTime? ModifiedOnOrAfter { get; set; }
        public DateTime? ModifiedBefore { get; set; }
        public DateTime? CreatedOnOrAfter { get; set; }
        public DateTime? CreatedBefore { get; set; }
        public AccountMetricOrderByEnum OrderBy { get; set; }
        public OrderByDirectionEnum OrderByDirection { get; set; }
        /// <summary>
        /// On the unpaged path the handler overwrites this with each chunk of Ids, so the caller's
        /// list is replaced after the call.
        /// </summary>
        public IEnumerable<string> Ids { get; set; }
        public bool? Dirty { get; set; }
        public bool Paged { get; set; }
    }
}
