/*
 * One XLIFF translation unit. Id, source and target text are required, while state, note and the
 * translate flag are nullable so each can be absent.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class XliffFileTranslationModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public string Source { get; set; }

        [Required]
        public string Target { get; set; }

        public XliffFileTranslationStateEnum? TargetState { get; set; }

        public string Note { get; set; }

        public bool? Translate { get; set; }
    }
}
