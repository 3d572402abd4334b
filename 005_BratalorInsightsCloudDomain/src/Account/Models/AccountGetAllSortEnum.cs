/*
 * Sort orders for listing accounts. NameAsc has value 0 and is the enum default.
 */
namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    public enum AccountGetAllSortEnum
    {
        NameAsc,
        CreatedDateDesc,
        CreatedDateAsc
    }
}
