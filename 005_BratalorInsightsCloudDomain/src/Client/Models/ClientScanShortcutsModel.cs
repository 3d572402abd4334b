/*
 * Lists program runs and programs. Only Programs is required, so ProgramRuns may be null and
 * readers must check it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientScanShortcutsModel
    {
        public IEnumerable<ProgramRunModel> ProgramRuns { get; set; }

        [Required]
        public IEnumerable<ProgramModel> Programs { get; set; }
    }
}
