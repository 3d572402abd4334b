/*
 * Result for one system: id, a type from CompassProgramRunResultsSystemTypeEunm, base score, score
 * and its stressor scores.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    public class CompassProgramRunResultsSystemModel
    {
        [Required]
        public string Id { get; set; }
        [Required]
        public CompassProgramRunResultsSystemTypeEunm Type { get; set; }
        [Required]
        public double BaseScore { get; set; }
        [Required]
        public double Score { get; set; }
        /// <summary>
        /// [Required] rejects a null list but accepts an empty one.
        /// </summary>
        [Required]
        public IEnumerable<CompassProgramRunResultsSystemStressorModel> Stressors { get; set; }
    }
}
