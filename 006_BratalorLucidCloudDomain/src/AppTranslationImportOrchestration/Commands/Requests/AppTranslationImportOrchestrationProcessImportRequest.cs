/*
 * Request to process an import; its required input carries the FileId of the stored file whose
 * entries the command handler applies to English text.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Commands.Requests
{
	public class AppTranslationImportOrchestrationProcessImportRequest : IAppTranslationImportOrchestrationRequest
	{
		[Required]
		public AppTranslationImportOrchestrationInputModel Input { get; set; }
	}
}
