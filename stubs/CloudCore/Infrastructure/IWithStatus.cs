// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Infrastructure;

/// <summary>
/// Marks a repository whose aggregates carry a status of type TStatus. Its load, insert and update members come
/// from the generic repository interface, which the project's repository interfaces derive as well.
/// </summary>
public interface IWithStatus<TStatus>
{
}
