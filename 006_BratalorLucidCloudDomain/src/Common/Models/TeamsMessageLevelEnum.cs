/*
 * Teams message severity; Error is first, so it is the zero default value.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

public enum TeamsMessageLevelEnum
{
    Error,
    Info
}
