/*
 * Holds one food's scored result within a program run: an id, a numeric score and a score group,
 * copied from a results model and read-only afterwards.
 */
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Aggregate.Entities
{
    public class AdvancedFoodProgramRunResultsFoodEntity
    {
        private string id;
        
        private AdvancedFoodProgramRunResultsFoodEntity() { }

        public AdvancedFoodProgramRunResultsFoodEntity(AdvancedFoodProgramRunResultsFoodModel model)
        {
            Id = model.Id;
            Score = model.Score;
            Score = model.Score;
            ScoreGroup = model.ScoreGroup;
        }

        public string Id
        {
            get => id;
            // The constructor's assignment passes through this setter, so the model's Id is
            // checked by RequiredStringValidator before being stored.
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public double Score { get; private set; }
        public AdvancedFoodProgramRunScoreGroupEnum ScoreGroup { get; private set; }

    }
}
