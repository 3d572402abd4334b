/*
 * Serves Insights account import reads. Each query goes to the reader, and every model the reader
 * returns passes through InsightsAccountImportPropertyCalculator.AddProperties first, so the
 * single result and each paged item carry derived values. A missing single import is thrown as an
 * exception rather than returned as null.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Models;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Queries;

public class InsightsAccountImportQueryHandler : IInsightsAccountImportQueryHandler
{
    private readonly IInsightsAccountImportReader reader;

    public InsightsAccountImportQueryHandler(IInsightsAccountImportReader reader)
    {
        this.reader = reader;
    }

    /// <exception cref="ObjectNotFoundException">No import has this id.</exception>
    public async Task<InsightsAccountImportModel?> HandleAsync(InsightsAccountImportGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        // The ?? throw turns the reader's null into ObjectNotFoundException, so this method never
        // returns null despite its nullable type.
        var result = await this.reader.HandleAsync(query, cancellationToken).ConfigureAwait(false)
            ?? throw new ObjectNotFoundException($"InsightsAccountImport {query.Id} was not found.");
        InsightsAccountImportPropertyCalculator.AddProperties(result);
        return result;
    }

    public async Task<PagedResult<InsightsAccountImportModel>> HandleAsync(InsightsAccountImportGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var pagedResult = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        // A null or empty page goes back as it is, with nothing to calculate.
        if (pagedResult.Items != null && pagedResult.Items.Any())
        {
            foreach (var item in pagedResult.Items)
            {
                InsightsAccountImportPropertyCalculator.AddProperties(item);
            }
        }
        return pagedResult;
    }
}
