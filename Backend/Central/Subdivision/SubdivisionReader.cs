/*
 * Serves the address data's subdivisions as one unpaged list.
 */
using Bratalor.Address.Domain;
using Bratalor.Address.Domain.Subdivision.Models;
using Bratalor.Central.Cloud.Domain.Subdivision.Infrastructure;

namespace Backend.Central.Subdivision;

/// <summary>Every subdivision of the address stand-in's data.</summary>
public class SubdivisionReader : ISubdivisionReader
{
    private readonly AddressStore addresses;

    public SubdivisionReader(AddressStore addresses)
    {
        this.addresses = addresses;
    }

    /// <summary>
    /// ToList builds a new list at call time, so later changes to the store's collection don't
    /// alter what a caller holds.
    /// </summary>
    public Task<IEnumerable<SubdivisionModel>> GetAllAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<SubdivisionModel>>(addresses.Subdivisions.ToList());
}
