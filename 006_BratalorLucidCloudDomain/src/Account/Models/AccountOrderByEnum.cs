/*
 * Sort keys for account lists: customer name, created or modified date.
 */
namespace Bratalor.Lucid.Cloud.Domain.Account.Models
{
    public enum AccountOrderByEnum
    {
        CustomerName,
        CreatedDate,
        LastModifiedDate
    }
}
