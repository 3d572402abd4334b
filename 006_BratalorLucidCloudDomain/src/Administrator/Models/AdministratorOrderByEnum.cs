/*
 * Sort keys for administrator lists; CreatedDate is 0 and is therefore the enum's default value.
 */
namespace Bratalor.Lucid.Cloud.Domain.Administrator.Models;

public enum AdministratorOrderByEnum{
    CreatedDate,
    LastModifiedDate
}
