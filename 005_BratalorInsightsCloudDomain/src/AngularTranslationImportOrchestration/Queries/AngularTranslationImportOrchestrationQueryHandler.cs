/*
 * Answers the three read queries for angular translation import orchestrations (get by id, get all
 * as a paged result, get the last one) by passing each query and its cancellation token unchanged
 * to the injected reader and returning its result. The handler holds no state of its own beyond
 * that reader, so results, paging and not-found behaviour are decided entirely by the reader.
 */
namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Queries
{
    using Models;
    using Orchestration.Queries;
    using System.Threading;
    using System.Threading.Tasks;
    using ZettaVision.CloudCore.Domain;
    using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Infrastructure;

    /// <summary>
    /// Handles angular translation import orchestration queries.
    /// </summary>
    public class AngularTranslationImportOrchestrationQueryHandler : IAngularTranslationImportOrchestrationQueryHandler
    {
        #region Private Non-Readonly Fields

        #endregion

        #region Private Readonly Fields

        /// <summary>
        /// Reader that serves every query overload; set once in the constructor.
        /// </summary>
        private readonly IAngularTranslationImportOrchestrationReader angularTranslationImportOrchestrationReader;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AngularTranslationImportOrchestrationQueryHandler"/> class.
        /// </summary>
        public AngularTranslationImportOrchestrationQueryHandler(IAngularTranslationImportOrchestrationReader angularTranslationImportOrchestrationReader)
        {
            this.angularTranslationImportOrchestrationReader = angularTranslationImportOrchestrationReader;
        }

        #endregion

        #region Public Methods

        /// <inheritdoc/>
        public async Task<AngularTranslationImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // Passes the by-id query straight to the reader; whatever the reader returns for an
            // unknown id is returned as is.
            return await this.angularTranslationImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task<PagedResult<AngularTranslationImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // Paging settings on the query reach the reader untouched, and the PagedResult comes
            // back without changes.
            return await this.angularTranslationImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task<AngularTranslationImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            // Which orchestration counts as the last one is decided by the reader, not here.
            return await this.angularTranslationImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        #endregion
    }
}
