/*
 * Wraps a list query whose results the handler maps to id-and-name summaries.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Queries
{
    [Identifier("AccountServiceGroups")]
    public class AccountServiceGroupGetAllSummariesQuery
    {
        public AccountServiceGroupGetAllQuery Query { get; set; }
    }
}
