// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Query;

/// <summary>Marks a query handler.</summary>
public interface IQueryHandler
{
}
