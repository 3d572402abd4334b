/*
 * Carries one product's scores from a CompassProgramRunResultsProductModel, with its per-system
 * scores each wrapped in a CompassProgramRunResultsProductSystemScoreValueObject. Every property
 * has a public setter, but DistributorProductId passes through the required-string validator on
 * each assignment, both in the constructor and afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate.ValueObjects
{
    public class CompassProgramRunResultsProductValueObject
    {
        private string distributorProductId;

        private CompassProgramRunResultsProductValueObject()
        {}

        public CompassProgramRunResultsProductValueObject(CompassProgramRunResultsProductModel model)
        {
            DistributorProductId = model.DistributorProductId;
            Score = model.Score;
            Emotional = model.Emotional;
            Functional = model.Functional;
            Energetic = model.Energetic;
            Main = model.Main;
            // A null SystemScores stays null rather than becoming empty; otherwise ToList builds
            // the child objects once, so a rejected child Id stops construction here.
            SystemScores = model.SystemScores?.Select(s => new CompassProgramRunResultsProductSystemScoreValueObject(s)).ToList();
        }

        public string DistributorProductId
        {
            get => distributorProductId;
            set {
                RequiredStringValidator.Validate(value, nameof(DistributorProductId));
                distributorProductId = value;
            }
        }

        public double Score { get; set; }

        public double Emotional { get; set; }

        public double Functional { get; set; }

        public double Energetic { get; set; }

        public bool Main { get; set; }

        public IEnumerable<CompassProgramRunResultsProductSystemScoreValueObject> SystemScores { get; set; }
    }
}
