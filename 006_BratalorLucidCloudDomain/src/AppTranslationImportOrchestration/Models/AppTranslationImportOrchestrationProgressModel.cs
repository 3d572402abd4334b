/*
 * Counters for one import run, each starting at zero and raised by the command handler: added,
 * updated, unchanged (skipped) and removed English text records.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Models
{
	public class AppTranslationImportOrchestrationProgressModel
	{
		public AppTranslationImportOrchestrationProgressModel()
		{
			Added = 0;
			Updated = 0;
			Skipped = 0;
			Removed = 0;
		}

		[Required]
		public int Added { get; set; }
		
		[Required]
		public int Updated { get; set; }
		
		[Required]
		public int Skipped { get; set; }
		
		[Required]
		public int Removed { get; set; }
	}
}
