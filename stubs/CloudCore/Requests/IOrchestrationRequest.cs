// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Requests;

public interface IOrchestrationRequest : IAggregateRequest
{
}
