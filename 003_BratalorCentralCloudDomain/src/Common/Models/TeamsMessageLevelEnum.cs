/*
 * Message levels where Error is 0, so the default value means Error.
 */
namespace Bratalor.Central.Cloud.Domain.Common.Models;

public enum TeamsMessageLevelEnum
{
    Error,
    Info,
}
