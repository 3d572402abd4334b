/*
 * Answers queries about customer metric sync orchestration runs by forwarding the sequential
 * get-by-id, get-all and get-last queries to the injected reader, and builds a last-successful
 * lookup on top of the paged get-all. The lookup walks pages until it finds a completed run or the
 * reader stops returning a continuation token.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Queries;

public class CustomerMetricSyncOrchestrationQueryHandler : ICustomerMetricSyncOrchestrationQueryHandler
{
    private readonly ICustomerMetricSyncOrchestrationReader customerMetricSyncOrchestrationReader;

    public CustomerMetricSyncOrchestrationQueryHandler(ICustomerMetricSyncOrchestrationReader customerMetricSyncOrchestrationReader)
    {
        this.customerMetricSyncOrchestrationReader = customerMetricSyncOrchestrationReader;
    }

    /// <summary>
    /// Each forwarding handler casts the reader to the generic sequential reader, so the injected
    /// instance must implement that interface or the cast throws InvalidCastException.
    /// </summary>
    public async Task<CustomerMetricSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default) =>
        await ((IOrchestrationSequentialReader<CustomerMetricSyncOrchestrationModel>)customerMetricSyncOrchestrationReader).HandleAsync(query, cancellationToken).ConfigureAwait(false);

    public async Task<PagedResult<CustomerMetricSyncOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default) =>
        await ((IOrchestrationSequentialReader<CustomerMetricSyncOrchestrationModel>)customerMetricSyncOrchestrationReader).HandleAsync(query, cancellationToken).ConfigureAwait(false);

    public async Task<CustomerMetricSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default) =>
        await ((IOrchestrationSequentialReader<CustomerMetricSyncOrchestrationModel>)customerMetricSyncOrchestrationReader).HandleAsync(query, cancellationToken).ConfigureAwait(false);

    public async Task<CustomerMetricSyncOrchestrationModel> HandleAsync(CustomerMetricSyncOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default)
    {
        string? continuationToken = null;

        while (true)
        {
            // Requests pages of at most five runs, starting with a null token for the first page
            // and reusing the token returned by the previous page.
            PagedResult<CustomerMetricSyncOrchestrationModel> page = await HandleAsync(new OrchestrationSequentialGetAllQuery
            {
                PageParameters = new()
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 5
                }
            }, cancellationToken).ConfigureAwait(false);

            // Null or empty pages are skipped rather than ending the search; the first Completed
            // item, in the order the reader yields them, is returned.
            if (page.Items is not null && page.Items.Any())
            {
                foreach (CustomerMetricSyncOrchestrationModel item in page.Items)
                    if (item.Status == OrchestrationStatusEnum.Completed)
                        return item;
            }

            // A null token means the last page was read, so the loop ends.
            if (page.ContinuationToken is null)
                break;

            continuationToken = page.ContinuationToken;
        }

        // Reached when no page held a Completed run.
        throw new ObjectNotFoundException("No successful incremental sync runs were found");
    }
}
