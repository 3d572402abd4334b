/*
 * Builds the import-side aggregate command by pairing an import-orchestration identifier with any
 * IAggregateRequest type T.
 */
using ZettaVision.CloudCore.Domain ;
using  ZettaVision.CloudCore.Domain.Requests ;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Commands
{
    public class TextTranslationImportOrchestrationCommand<T>: AggregateCommand<TextTranslationImportOrchestrationIdentifier , T>
            where T : IAggregateRequest
    {
        /// <summary>
        /// Forwards the identifier and request straight to the base, always with null as the third
        /// argument, and does no checks of its own.
        /// </summary>
        public TextTranslationImportOrchestrationCommand (
         TextTranslationImportOrchestrationIdentifier   identifier
        , T request
        ) : base( identifier, request, null)
        {
        
        }
    }
}
