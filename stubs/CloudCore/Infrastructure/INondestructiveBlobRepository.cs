// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Infrastructure;

/// <summary>A blob store that never overwrites: inserting at a used path throws ObjectAlreadyExistsException.</summary>
public interface INondestructiveBlobRepository
{
    Task InsertAsync(string path, byte[] content, CancellationToken cancellationToken = default);
}
