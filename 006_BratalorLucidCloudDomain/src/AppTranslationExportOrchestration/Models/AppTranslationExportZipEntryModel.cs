/*
 * Describes one exported translation value by directory, language id, property path and text, each
 * marked required for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Models
{
	public class AppTranslationExportZipEntryModel
	{
		[Required]
		public string Directory { get; set; }

		[Required]
		public string LanguageId { get; set; }
		
		[Required]
		public string PropertyPath { get; set; }

		[Required]
		public string Value { get; set; }
	}
}
