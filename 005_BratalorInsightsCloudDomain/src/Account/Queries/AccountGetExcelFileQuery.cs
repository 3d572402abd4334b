/*
 * Wraps an AccountGetAllQuery as its only property.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetExcelFileQuery
    {
        public AccountGetAllQuery Query { get; set; }
    }
}
