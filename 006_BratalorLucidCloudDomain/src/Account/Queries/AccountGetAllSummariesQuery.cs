/*
 * Wraps an account list query, so summary listings reuse all of its filters, paging and ordering
 * options.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Account.Queries
{
    [Identifier("Accounts")]
    public class AccountGetAllSummariesQuery
    {
        public AccountGetAllQuery Query { get; set; }
    }
}
