/*
 * Holds one stressor's Id and score, copied from its model; the Id is validated as a required
 * string on construction and on every later assignment.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate.ValueObjects
{
    public class CompassProgramRunResultsSystemStressorValueObject
    {
        private string id;
        private CompassProgramRunResultsSystemStressorValueObject()
        {}

        public CompassProgramRunResultsSystemStressorValueObject(CompassProgramRunResultsSystemStressorModel model)
        {
            Id = model.Id;
            Score = model.Score;
        }

        public string Id {
            get => id;
            set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        /// <summary>
        /// No range check: any double, including negative or NaN, is stored.
        /// </summary>
        public double Score { get; set; }
    }
}
