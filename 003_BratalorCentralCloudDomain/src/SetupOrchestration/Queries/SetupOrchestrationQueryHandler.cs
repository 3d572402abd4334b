/*
 * Answers setup orchestration read queries by handing each one to the injected
 * ISetupOrchestrationReader and returning its result unchanged. Three queries are handled this
 * way: get by id, get all (paged) and get last. The handler adds no validation, mapping or
 * caching, so any rule about missing records or paging comes from the reader.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.SetupOrchestration.Queries
{
    public class SetupOrchestrationQueryHandler : ISetupOrchestrationQueryHandler
    {
        #region Private Members

        /// <summary>
        /// The only dependency. Every overload delegates to it with the caller's cancellation
        /// token.
        /// </summary>
        private readonly ISetupOrchestrationReader setupOrchestrationReader;

        #endregion

        #region Constructors

        public SetupOrchestrationQueryHandler(ISetupOrchestrationReader setupOrchestrationReader)
        {
            this.setupOrchestrationReader = setupOrchestrationReader;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns whatever the reader returns for the id lookup, including its result when nothing
        /// is found.
        /// </summary>
        public async Task<SetupOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query,
                                                               CancellationToken cancellationToken = default)
        {
            var result = await setupOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// The reader produces the page, so page size and continuation handling are those of the
        /// reader and of the query passed in.
        /// </summary>
        public async Task<PagedResult<SetupOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query,
                                                                            CancellationToken cancellationToken = default)
        {
            var result = await setupOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Same pass-through as the other overloads. ConfigureAwait(false) keeps the continuation
        /// off the caller's synchronization context.
        /// </summary>
        public async Task<SetupOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query,
                                                               CancellationToken cancellationToken = default)
        {
            var result = await setupOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            return result;
        }

        #endregion
    }
}
