/*
 * One SNP in run results, made of a required id, base and current scores, unique indication ids
 * and weighted links to parent SNPs. Construction passes each field through the private validating
 * setters, so a blank id, a score that ScoreValidator rejects, or repeated indication ids throw.
 * MethylationProgramRunResultsEntity.Apply relies on this by rebuilding these objects after
 * recalculating scores. Because the setters are private, a score changes only when a new object is
 * built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Aggregate.ValueObjects
{
    public class MethylationProgramRunResultsSNPValueObject
    {
        String id;
        IEnumerable<String> indicationIds;
        Double baseScore;
        Double score;

        private MethylationProgramRunResultsSNPValueObject() { }

        public MethylationProgramRunResultsSNPValueObject(MethylationProgramRunResultsSNPModel model)
        {
            Id = model.Id;
            BaseScore = model.BaseScore;
            Score = model.Score;
            IndicationIds = model.IndicationIds;
            // Parent links are wrapped as they come, without a uniqueness check.
            // GetParentImpactScoreForSnp later looks each parent Id up among the run's SNPs.
            ParentSNPScores = model?.ParentSNPScores?.Select(p => new MethylationProgramRunResultsParentSNPScoreValueObject(p));
        }

        public String Id
        {
            get { return id; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public Double BaseScore
        {
            get { return baseScore; }
            private set
            {
                ScoreValidator.Validate(value, nameof(Score));
                baseScore = value;
            }
        }

        public Double Score
        {
            get { return score; }
            private set
            {
                ScoreValidator.Validate(value, nameof(Score));
                score = value;
            }
        }

        public IEnumerable<String> IndicationIds
        {
            get { return indicationIds; }
            private set
            {
                // Null and empty are both stored as null, and duplicates throw.
                if (value == null || !value.Any())
                {
                    indicationIds = null;
                    return;
                }

                if(value.Distinct().Count() != value.Count())
                {
                    throw new InvalidOperationException($"{nameof(IndicationIds)} must be unique");
                }
                indicationIds = value;
            }
        }

        public IEnumerable<MethylationProgramRunResultsParentSNPScoreValueObject> ParentSNPScores { get; set; }
    }
}
