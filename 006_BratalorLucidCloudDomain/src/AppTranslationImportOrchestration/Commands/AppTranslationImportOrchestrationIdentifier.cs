/*
 * Identifies an import orchestration by Id, optionally with an ETag; the sealed Id override
 * carries the Identifier attribute naming the orchestrations collection.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Commands
{
	public class AppTranslationImportOrchestrationIdentifier : AggregateIdentifier
	{
		public AppTranslationImportOrchestrationIdentifier()
		{
		}

		public AppTranslationImportOrchestrationIdentifier(string id)
		{
			Id = id;
		}

		public AppTranslationImportOrchestrationIdentifier(string id, string eTag)
		{
			Id = id;
			ETag = eTag;
		}

		[Identifier("AppTranslationImportOrchestrations")]
		public sealed override string Id { get; set; }
	}
}
