/*
 * Content of an XLIFF translation file. Source and target languages are required, and the
 * translation entries are an optional sequence.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class XliffFileModel
    {
        [Required]
        public string SourceLanguage { get; set; }

        [Required]
        public string TargetLanguage { get; set; }

        public IEnumerable<XliffFileTranslationModel> Translations { get; set; }
    }
}
