/*
 * Holds four composite score values copied from a CompassProgramRunResultsCompositeScoreModel,
 * with no validation or derived values. The constructor reads the model directly, so a null model
 * throws NullReferenceException.
 */
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate.ValueObjects
{
    public class CompassProgramRunResultsCompositeScoreValueObject
    {
        /// <summary>
        /// Leaves all four scores at 0.0; only reachable from inside the class or through
        /// reflection.
        /// </summary>
        private CompassProgramRunResultsCompositeScoreValueObject()
        {}

        public CompassProgramRunResultsCompositeScoreValueObject(CompassProgramRunResultsCompositeScoreModel model)
        {
            AdaptabilityIndex = model.AdaptabilityIndex;
            Emotional = model.Emotional;
            Functional = model.Functional;
            Energetic = model.Energetic;
        }

        public double AdaptabilityIndex { get; set; }

        public double Emotional { get; set; }

        public double Functional { get; set; }

        public double Energetic { get; set; }
    }
}
