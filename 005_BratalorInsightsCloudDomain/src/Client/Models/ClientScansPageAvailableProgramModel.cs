/*
 * An available-program entry whose Id is required and cannot be empty or whitespace.
 * LastProgramRun may be null.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientScansPageAvailableProgramModel
    {
        [Required]
        public string Id { get; set; }

        public ProgramRunModel LastProgramRun { get; set; }

        public bool AllowedWhenInactive { get; set; }
    }
}
