/*
 * Carries the language id that an export run takes as its required input.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Models
{
	public class AppTranslationExportOrchestrationInputModel
	{
		[Required]
		public string? LanguageId { get; set; }
	}
}
