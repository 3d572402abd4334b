/*
 * Severity levels for outgoing messages; Error has value zero, so it is the default level.
 */
#nullable enable
namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public enum TeamsMessageLevelEnum
    {
        Error,
        Info
    }
}
