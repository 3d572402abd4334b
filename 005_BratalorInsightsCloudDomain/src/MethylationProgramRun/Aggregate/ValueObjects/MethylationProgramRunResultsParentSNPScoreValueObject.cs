/*
 * Holds an id and score built from a parent SNP score model; both are read-only outside the class.
 */
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Aggregate.ValueObjects
{
    public class MethylationProgramRunResultsParentSNPScoreValueObject
    {
        private string id;

        private MethylationProgramRunResultsParentSNPScoreValueObject() { }

        public MethylationProgramRunResultsParentSNPScoreValueObject(MethylationProgramRunResultsParentSNPScoreModel model)
        {
            Id = model.Id;
            Score = model.Score;
        }

        public string Id
        {
            get => id;
            private set
            {
                // A missing id throws here, but the private parameterless constructor never
                // reaches this check.
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }
        public double Score { get; private set; }
    }
}
