/*
 * Answers orchestration queries by passing the three sequential queries straight to the injected
 * reader, and builds a completed-run lookup on top of the get-all query. The lookup requests pages
 * of five, walks each page in the order the reader returns it and stops at the first item whose
 * Status is Completed. It follows the continuation token from page to page. It throws
 * ObjectNotFoundException once the token comes back null with no match found.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Queries;

public class InvoiceNetSuiteImportOrchestrationQueryHandler : IInvoiceNetSuiteImportOrchestrationQueryHandler
{
    /// <summary>
    /// This reader is the only source of data. The lookup goes through this class's own get-all
    /// overload, so it also reaches the reader.
    /// </summary>
    private readonly IInvoiceNetSuiteImportOrchestrationReader invoiceNetSuiteImportOrchestrationReader;

    public InvoiceNetSuiteImportOrchestrationQueryHandler(
      IInvoiceNetSuiteImportOrchestrationReader invoiceNetSuiteImportOrchestrationReader
    )
    {
        this.invoiceNetSuiteImportOrchestrationReader = invoiceNetSuiteImportOrchestrationReader;
    }

    public async Task<InvoiceNetSuiteImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
    => await invoiceNetSuiteImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

    public async Task<PagedResult<InvoiceNetSuiteImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
       => await invoiceNetSuiteImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

    public async Task<InvoiceNetSuiteImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
    => await invoiceNetSuiteImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

    /// <summary>
    /// For example, if page one holds five items with other statuses plus a token, and page two has
    /// a Completed item third, that item is returned and no third page is fetched.
    /// </summary>
    public async Task<InvoiceNetSuiteImportOrchestrationModel> HandleAsync(InvoiceNetSuiteImportOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default)
    {
        // Null requests the first page.
        string? continuationToken = null;

        do
        {
            // Each request is capped at five items, so the number of requests grows with how far
            // into the results the first completed run lies.
            var pagedResult = await HandleAsync(new OrchestrationSequentialGetAllQuery()
            {
                PageParameters = new()
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 5
                }
            }, cancellationToken).ConfigureAwait(false);

            // A null or empty page is skipped, but the loop still continues if a token came with
            // it.
            if (pagedResult.Items != null && pagedResult.Items.Any())
            {
                foreach (var item in pagedResult.Items)
                {
                    // Check if the item meets the required criteria
                    if (item.Status == ZettaVision.CloudCore.Domain.Orchestration.Models.OrchestrationStatusEnum.Completed)
                    {
                        return item;
                    }
                }
            }

            // The loop ends only when the reader returns a null token.
            continuationToken = pagedResult.ContinuationToken;
        } while (continuationToken != null);

        // Throw an exception if no items meet the criteria
        throw new ObjectNotFoundException("No successful incremental sync runs were found");
    }

}
