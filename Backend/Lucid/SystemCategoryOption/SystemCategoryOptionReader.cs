/*
 * Reads system category options from configuration rather than from a store, by binding the
 * Lucid:SystemCategoryOptions section to a list of models.
 */
using Bratalor.Lucid.Cloud.Domain.SystemCategoryOption.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.SystemCategoryOption.Models;

namespace Backend.Lucid.SystemCategoryOption;

public class SystemCategoryOptionReader : ISystemCategoryOptionReader
{
    private readonly IConfiguration configuration;

    public SystemCategoryOptionReader(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    /// <summary>
    /// When the section is absent or binds to null, the ?? gives an empty list, so callers never
    /// receive null.
    /// </summary>
    public Task<IEnumerable<SystemCategoryOptionModel>> GetAllAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<SystemCategoryOptionModel>>(configuration.GetSection("Lucid:SystemCategoryOptions").Get<List<SystemCategoryOptionModel>>() ?? new());
}
