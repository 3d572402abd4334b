// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Run.Infrastructure;

/// <summary>Does the work of one run, addressed by its identifier.</summary>
public interface IRunRunner<TIdentifier>
    where TIdentifier : AggregateIdentifier
{
    Task RunAsync(TIdentifier identifier, CancellationToken cancellationToken = default);
}
