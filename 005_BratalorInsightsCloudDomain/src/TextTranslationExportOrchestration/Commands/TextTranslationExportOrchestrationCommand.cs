/*
 * Pairs an export-orchestration identifier with a request of type T, limited to IAggregateRequest,
 * to form a typed aggregate command.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Commands
{
    public class TextTranslationExportOrchestrationCommand<T>: AggregateCommand<TextTranslationExportOrchestrationIdentifier, T>
     where T : IAggregateRequest
    {
        /// <summary>
        /// Passes both values unchanged to the base constructor and does no checks here, so a null
        /// identifier or request reaches the base as given.
        /// </summary>
        public TextTranslationExportOrchestrationCommand (
         TextTranslationExportOrchestrationIdentifier   identifier
        , T request
        ) : base( identifier, request, null)
        {
        
        }
    }
}
