/*
 * Wraps an import orchestration identifier and any aggregate request into the framework's
 * aggregate command. It takes no user id and always passes null.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Commands
{
    public class TextTranslationImportOrchestrationCommand<T> : AggregateCommand<TextTranslationImportOrchestrationIdentifier, T> where T : IAggregateRequest
    {
        public TextTranslationImportOrchestrationCommand(TextTranslationImportOrchestrationIdentifier identifier, T request) : base(identifier, request, null)
        {
        }
    }
}
