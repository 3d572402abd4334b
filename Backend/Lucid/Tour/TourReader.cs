/*
 * Reads the tour from the Lucid:Tour configuration section rather than from storage. The query's
 * contents play no part in the result.
 */
using Bratalor.Lucid.Cloud.Domain.Tour.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Tour.Models;
using Bratalor.Lucid.Cloud.Domain.Tour.Queries;

namespace Backend.Lucid.Tour;

public class TourReader : ITourReader
{
    private readonly IConfiguration configuration;

    public TourReader(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    /// <summary>
    /// A missing or null-binding section yields a default TourModel, so the result is never null.
    /// </summary>
    public Task<TourModel> HandleAsync(TourGetQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(configuration.GetSection("Lucid:Tour").Get<TourModel>() ?? new TourModel());
}
