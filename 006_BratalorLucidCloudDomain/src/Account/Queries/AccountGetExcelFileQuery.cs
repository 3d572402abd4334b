/*
 * Wraps an account list query, so the Excel export uses the same filters, paging and ordering
 * options as an ordinary account listing.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Bratalor.Lucid.Cloud.Domain.Administrator.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Account.Queries
{
    public class AccountGetExcelFileQuery
    {
        /// <summary>
        /// Unless the caller overrides them, the nested query's constructor defaults apply: paged
        /// and ascending by customer name.
        /// </summary>
        public AccountGetAllQuery Query { get; set; }
    }
}
