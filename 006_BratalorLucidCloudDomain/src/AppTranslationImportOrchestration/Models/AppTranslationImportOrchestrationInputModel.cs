/*
 * Input of an import run: the required id of the stored file.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Models
{
	public class AppTranslationImportOrchestrationInputModel
	{
		[Required]
		public string? FileId { get; set; }
	}
}
