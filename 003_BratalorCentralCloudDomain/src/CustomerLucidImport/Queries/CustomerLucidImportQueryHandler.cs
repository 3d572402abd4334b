/*
 * Answers single-item and paged customer Lucid import queries: it gets models from the injected
 * reader, then passes each model through the static property calculator before returning it, so
 * callers receive the models with calculated properties added.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Queries;

public class CustomerLucidImportQueryHandler : ICustomerLucidImportQueryHandler
{
    private readonly ICustomerLucidImportReader reader;

    public CustomerLucidImportQueryHandler(ICustomerLucidImportReader reader)
    {
        this.reader = reader;
    }

    public async Task<CustomerLucidImportModel> HandleAsync(
        CustomerLucidImportGetByIdQuery query,
        CancellationToken cancellationToken = default
    )
    {
        var result = await this.reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        // The reader's result goes to the calculator with no check of its own, and that same
        // object is returned.
        CustomerLucidImportPropertyCalculator.AddProperties(result);

        return result;
    }

    public async Task<PagedResult<CustomerLucidImportModel>> HandleAsync(
        CustomerLucidImportGetAllQuery query,
        CancellationToken cancellationToken = default
    )
    {
        var page = await this.reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        // If the item list is null or empty, the loop is skipped and the page comes back exactly
        // as the reader gave it.
        if (page.Items != null && page.Items.Any())
        {
            foreach (var model in page.Items)
            {
                // Each item goes to the calculator one by one, and the original page object is
                // returned rather than a new one.
                CustomerLucidImportPropertyCalculator.AddProperties(model);
            }
        }

        return page;
    }
}
