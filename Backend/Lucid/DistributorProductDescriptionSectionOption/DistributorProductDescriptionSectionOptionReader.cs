/*
 * Returns the distributor product description section options bound from the
 * "Lucid:DistributorProductDescriptionSectionOptions" configuration section rather than from a
 * store, and binds the section again on every call.
 */
using Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;

namespace Backend.Lucid.DistributorProductDescriptionSectionOption;

public class DistributorProductDescriptionSectionOptionReader : IDistributorProductDescriptionSectionOptionReader
{
    private readonly IConfiguration configuration;

    public DistributorProductDescriptionSectionOptionReader(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    /// <summary>
    /// An absent section makes Get return null, which becomes an empty list, so callers never
    /// receive null and see no options.
    /// </summary>
    public Task<IEnumerable<DistributorProductDescriptionSectionOptionModel>> GetAllAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<DistributorProductDescriptionSectionOptionModel>>(
            configuration.GetSection("Lucid:DistributorProductDescriptionSectionOptions").Get<List<DistributorProductDescriptionSectionOptionModel>>() ?? new());
}
