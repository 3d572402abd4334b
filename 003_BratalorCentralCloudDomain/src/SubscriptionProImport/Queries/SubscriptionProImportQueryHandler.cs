/*
 * Serves Pro import reads by handing each query to the reader and then passing every returned
 * model through SubscriptionProImportPropertyCalculator.AddProperties, so the derived fields are
 * filled before callers see them. A missing single import becomes an exception, while a page is
 * returned with its paging data as the reader gave it.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Queries;

public class SubscriptionProImportQueryHandler : ISubscriptionProImportQueryHandler
{
    private readonly ISubscriptionProImportReader reader;

    public SubscriptionProImportQueryHandler(ISubscriptionProImportReader reader)
    {
        this.reader = reader;
    }

    /// <exception cref="ObjectNotFoundException">No import has this id.</exception>
    public async Task<SubscriptionProImportModel> HandleAsync(SubscriptionProImportGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        // The ?? throw turns a null result from the reader into ObjectNotFoundException, so this
        // method never returns null.
        var result = await this.reader.HandleAsync(query, cancellationToken).ConfigureAwait(false)
            ?? throw new ObjectNotFoundException($"SubscriptionProImport {query.Id} was not found.");
        SubscriptionProImportPropertyCalculator.AddProperties(result);
        return result;
    }

    public async Task<PagedResult<SubscriptionProImportModel>> HandleAsync(SubscriptionProImportGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var pagedResult = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        // When Items is null or empty the loop is skipped and the page is returned as it came.
        if (pagedResult.Items != null && pagedResult.Items.Any())
        {
            foreach (var item in pagedResult.Items)
            {
                SubscriptionProImportPropertyCalculator.AddProperties(item);
            }
        }
        return pagedResult;
    }
}
