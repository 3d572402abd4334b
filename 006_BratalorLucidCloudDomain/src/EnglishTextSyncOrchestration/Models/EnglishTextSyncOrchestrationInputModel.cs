/*
 * Input for a sync run, holding an optional cut-off date.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models
{
    public class EnglishTextSyncOrchestrationInputModel
    {
        public DateTime? CutOffDate { get; set; }
    }
}
