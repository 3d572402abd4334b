/*
 * Input to a text translation export run; only Language is marked Required, so Types and
 * DistributorIds may be null and AddMachineTranslations defaults to false.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Models
{
    public class TextTranslationExportOrchestrationInputModel
    {
        [Required]
        public string Language { get; set; }

        public IEnumerable<EnglishTextTypeEnum> Types { get; set; }

        public IEnumerable<string> DistributorIds { get; set; }

        public bool AddMachineTranslations { get; set; }
    }
}
