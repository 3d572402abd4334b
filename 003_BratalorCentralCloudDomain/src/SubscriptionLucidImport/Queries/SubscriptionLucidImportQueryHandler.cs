/*
 * Serves subscription import lookups by delegating the fetch to an injected reader, then running
 * each returned model through the property calculator before returning it. The single-item and
 * paged paths both pass a null date to the calculator.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Queries;

public class SubscriptionLucidImportQueryHandler : ISubscriptionLucidImportQueryHandler
{
    private readonly ISubscriptionLucidImportReader reader;

    public SubscriptionLucidImportQueryHandler(ISubscriptionLucidImportReader reader)
    {
        this.reader = reader;
    }

    public async Task<SubscriptionLucidImportModel> HandleAsync(SubscriptionLucidImportGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        // ConfigureAwait(false) lets the enrichment step continue off the caller's synchronization
        // context.
        var result = await this.reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        SubscriptionLucidImportPropertyCalculator.AddProperties(result, default(DateTime?));
        return result;
    }

    public async Task<PagedResult<SubscriptionLucidImportModel>> HandleAsync(SubscriptionLucidImportGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var pagedResult = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        // A null or empty Items collection skips enrichment, and the reader's page is returned
        // unchanged.
        if (pagedResult.Items != null && pagedResult.Items.Any())
        {
            foreach (var item in pagedResult.Items)
            {
                // The calculator receives the same item objects the page holds, so its changes
                // appear in the returned page.
                SubscriptionLucidImportPropertyCalculator.AddProperties(item, default(DateTime?));
            }
        }
        return pagedResult;
    }
}
