/*
 * Holds one scored food from basic food program run results: a required string Id, a numeric Score
 * and a score group, all copied from a BasicFoodProgramRunResultsFoodModel. A blank Id makes the
 * constructor throw through RequiredStringValidator.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Aggregate.Entities
{
    public class BasicFoodProgramRunResultsFoodEntity
    {
        private string id;

        private BasicFoodProgramRunResultsFoodEntity()
        {
        }

        public BasicFoodProgramRunResultsFoodEntity(BasicFoodProgramRunResultsFoodModel model)
        {
            Id = model.Id;
            Score = model.Score;
            Score = model.Score;
            ScoreGroup = model.ScoreGroup;
        }

        /// <summary>
        /// Checked on every set, so no food entity can exist with a missing Id.
        /// </summary>
        public string Id
        {
            get { return id; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public double Score { get; private set; }

        public BasicFoodProgramRunScoreGroupEnum ScoreGroup { get; private set; }
    }
}
