namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Commands
{
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Requests;

    /// <summary>
    /// Command targeting an angular translation import orchestration.
    /// </summary>
    /// <typeparam name="T">The request type.</typeparam>
    public class AngularTranslationImportOrchestrationCommand<T> : AggregateCommand<AngularTranslationImportOrchestrationIdentifier, T> where T : IAggregateRequest
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AngularTranslationImportOrchestrationCommand{T}"/> class.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <param name="request">The request.</param>
        public AngularTranslationImportOrchestrationCommand(AngularTranslationImportOrchestrationIdentifier identifier, T request)
            : base(identifier, request, null)
        {
        }

        #endregion
    }
}
