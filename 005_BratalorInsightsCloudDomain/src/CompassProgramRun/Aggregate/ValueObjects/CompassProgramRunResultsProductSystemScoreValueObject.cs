/*
 * Pairs a required Id with a score copied from a product system score model; neither can be
 * changed from outside once built.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate.ValueObjects
{
    public class CompassProgramRunResultsProductSystemScoreValueObject
    {
        private string id;

        private CompassProgramRunResultsProductSystemScoreValueObject()
        {}

        public CompassProgramRunResultsProductSystemScoreValueObject(CompassProgramRunResultsProductSystemScoreModel model)
        {
            // Id is assigned first, so if the validator rejects it, construction stops before
            // Score is copied.
            Id = model.Id;
            Score = model.Score;
        }

        public string Id {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public double Score { get; private set; }
    }
}
