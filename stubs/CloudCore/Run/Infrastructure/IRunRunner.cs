// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Run.Infrastructure;

/// <summary>Does the work of one stored run.</summary>
public interface IRunRunner<in TIdentifier>
{
    Task RunAsync(TIdentifier identifier, CancellationToken cancellationToken = default);
}
