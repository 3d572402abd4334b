/*
 * Represents one results system built from a CompassProgramRunResultsSystemModel, with its
 * stressors wrapped as CompassProgramRunResultsSystemStressorValueObject items. All properties are
 * privately set, so after construction Apply is the only way to change anything; it replaces Score
 * alone, and BaseScore keeps the model's value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate.ValueObjects
{
    public class CompassProgramRunResultsSystemValueObject
    {
        private string id;
        private IEnumerable<CompassProgramRunResultsSystemStressorValueObject> stressors;

        private CompassProgramRunResultsSystemValueObject()
        {}

        public CompassProgramRunResultsSystemValueObject(CompassProgramRunResultsSystemModel model)
        {
            Id = model.Id;
            Type = model.Type;
            BaseScore = model.BaseScore;
            Score = model.Score;
            // Select is deferred, so each enumeration of Stressors, including the checks in its
            // setter, constructs fresh stressor objects from the model's list.
            Stressors = model.Stressors?.Select(s => new CompassProgramRunResultsSystemStressorValueObject(s));
        }

        public void Apply(CompassProgramRunResultsSystemChangeScoreRequest request)
        {
            Score = request.Score;
        }

        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public CompassProgramRunResultsSystemTypeEunm Type { get; private set; }

        public double BaseScore { get; private set; }

        public double Score { get; private set; }

        public IEnumerable<CompassProgramRunResultsSystemStressorValueObject> Stressors
        {
            get => stressors;
            private set
            {
                if (value != null && value.Any()) {
                    // Ids are compared with default string equality: Ids a, b, a give 2 distinct
                    // against 3 in total and throw. A null or empty sequence skips the check.
                    if (value.Select(s => s.Id).Distinct().Count() != value.Count()) {
                        throw new InvalidOperationException("Stressor Ids must be unique");
                    }
                }

                stressors = value;
            }
        }
    }
}
