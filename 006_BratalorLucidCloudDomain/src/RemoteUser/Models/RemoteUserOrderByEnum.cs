/*
 * Three ordering keys for remote user listings; CreatedDate has underlying value 0 and is the
 * default.
 */
namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Models
{
    public enum RemoteUserOrderByEnum
    {
        CreatedDate,
        LastModifiedDate,
        Id
    }
}
