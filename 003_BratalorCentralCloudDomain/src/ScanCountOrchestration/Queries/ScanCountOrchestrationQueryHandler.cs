/*
 * Answers reads of scan-count orchestration runs. The three standard sequential queries go
 * straight to the injected reader. The last-successful query pages through the get-all results
 * instead, five items per page, and returns the first run whose status is Completed, in the order
 * the reader returns them. If the pages run out without one, it throws ObjectNotFoundException.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Queries
{
    /// <summary>
    /// Queries <see cref="ScanCountOrchestrationModel"/>
    /// </summary>
    public class ScanCountOrchestrationQueryHandler : IScanCountOrchestrationQueryHandler, IOrchestrationQueryHandler<ScanCountOrchestrationModel>
    {
        /// <summary>
        /// The only data source. Every HandleAsync overload, including the last-successful search,
        /// ends in a call on this reader.
        /// </summary>
        private readonly IScanCountOrchestrationReader scanCountOrchestrationReader;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanCountOrchestrationQueryHandler"/> class.
        /// </summary>
        /// <param name="scanCountOrchestrationReader"><see cref="IScanCountOrchestrationReader"/></param>
        public ScanCountOrchestrationQueryHandler(IScanCountOrchestrationReader scanCountOrchestrationReader) => this.scanCountOrchestrationReader = scanCountOrchestrationReader;

        /// <inheritdoc/>
        public async Task<ScanCountOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default) => await scanCountOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        /// <inheritdoc/>
        public async Task<PagedResult<ScanCountOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default) => await scanCountOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        /// <inheritdoc/>
        public async Task<ScanCountOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default) => await scanCountOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        /// <inheritdoc/>
        public async Task<ScanCountOrchestrationModel> HandleAsync(ScanCountOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default)
        {
            // Null asks the reader for the first page. Each later pass carries the token the
            // previous page returned.
            string? continuationToken = null;
            do
            {
                // Goes through this class's own get-all overload, so the search sees exactly what
                // the plain get-all query returns. A page size of 5 keeps each call small, and the
                // search can stop before reading later pages.
                var result = await HandleAsync(new OrchestrationSequentialGetAllQuery() { PageParameters = new PageParametersModel() { ContinuationToken = continuationToken, MaxItemCount = 5 } }, cancellationToken).ConfigureAwait(false);
                // A page may come back with null or empty Items and still carry a continuation
                // token, so the loop goes on to the next page instead of stopping.
                if (result.Items != null && result.Items.Any())
                {
                    foreach (var item in result.Items)
                    {
                        // Runs with any other status are skipped, so a newer failed or running run
                        // never hides an earlier completed one further down the list.
                        if (item.Status == OrchestrationStatusEnum.Completed)
                        {
                            return item;
                        }
                    }
                }

                // A null token means the last page has been read, which ends the loop.
                continuationToken = result.ContinuationToken;
            }
            while (continuationToken != null);

            // Reached only when every page has been read without finding a Completed run.
            throw new ObjectNotFoundException("No successful incremental sync runs were found");
        }
    }
}
