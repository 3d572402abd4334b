/*
 * Holds a service Id and score copied from a CompassProgramRunResultsServiceModel; both setters
 * are public, and every Id assignment goes through the required-string validator.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate.ValueObjects
{
    public class CompassProgramRunResultsServiceValueObject
    {
        private string id;

        /// <summary>
        /// Leaves Id null and Score at 0.0.
        /// </summary>
        private CompassProgramRunResultsServiceValueObject()
        {}

        public CompassProgramRunResultsServiceValueObject(CompassProgramRunResultsServiceModel model)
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

        public double Score { get; set; }
    }
}
