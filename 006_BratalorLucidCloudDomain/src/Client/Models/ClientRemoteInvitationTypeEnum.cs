/*
 * Lists remote invitation kinds; Scan is 0, which makes it the default value.
 */
namespace Bratalor.Lucid.Cloud.Domain.Client.Models;

public enum ClientRemoteInvitationTypeEnum
{
    Scan,
    Share
}
