/*
 * Progress counters and state for one migration step. The constructor starts every counter at zero
 * and the state at Waiting.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Migration.Models;

namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class MigrationStepModel
    {
        public MigrationStepModel()
        {
            this.Added = 0;
            this.Updated = 0;
            this.Skipped = 0;
            this.Errored = 0;
            // Pending is nullable and starts as null, so a step can report no pending count at
            // all. The other counters start at zero instead.
            this.Pending = null;
            this.Total = 0;
            this.State = MigrationStateEnum.Waiting;
        }

        public string Id { get; set; }

        public int Errored { get; set; }

        public int Added { get; set; }

        public int Updated { get; set; }

        public int Skipped { get; set; }

        public int? Pending { get; set; }

        public int Total { get; set; }

        [EnumDataType(typeof(MigrationStateEnum))]
        public MigrationStateEnum State { get; set; }
    }
}
