/*
 * Tracks one results-generation run as a state machine: Waiting to Running, then Running to
 * Completed or Error. Each Apply checks the current state, throws InvalidOperationException on a
 * wrong transition, and uses UTC times for Duration.
 */
using System;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Aggregate.Entities
{
    public class AdvancedFoodProgramRunResultsRunEntity
    {
        private AdvancedFoodProgramRunResultsRunEntity() { }

        /// <summary>
        /// The request argument is not read; each new run starts Waiting with no run date, duration
        /// or error.
        /// </summary>
        public AdvancedFoodProgramRunResultsRunEntity(AdvancedFoodProgramRunGenerateResultsRequest request)
        {
            CreateDate = DateTime.UtcNow;
            State = AdvancedFoodProgramRunResultsRunStateEnum.Waiting;
            RunDate = null;
            Duration = null;
            Error = null;
        }

        /// <summary>
        /// Unlike the other properties, State has a public setter, so outside code can change it
        /// without the checks in Apply.
        /// </summary>
        public AdvancedFoodProgramRunResultsRunStateEnum State { get; set; }
        public DateTime CreateDate { get; private set; }
        public DateTime? RunDate { get; private set; }
        public TimeSpan? Duration { get; private set; }
        public string Error { get; private set; }

        /// <summary>
        /// Duration starts at zero here and is recalculated only on completion or error.
        /// </summary>
        public void Apply(AdvancedFoodProgramRunResultsRunRunRequest request)
        {
            if (State != AdvancedFoodProgramRunResultsRunStateEnum.Waiting)
            {
                throw new InvalidOperationException("Cannot run unless it is in the Waiting State");
            }
            State = AdvancedFoodProgramRunResultsRunStateEnum.Running;
            RunDate = DateTime.UtcNow;
            Duration = TimeSpan.Zero;
        }

        public void Apply(AdvancedFoodProgramRunResultsRunCompletedRequest request)
        {
            if (State != AdvancedFoodProgramRunResultsRunStateEnum.Running)
            {
                throw new InvalidOperationException("Cannot complete unless it is in the Running State");
            }
            State = AdvancedFoodProgramRunResultsRunStateEnum.Completed;
            UpdateDuration();
        }

        public void Apply(AdvancedFoodProgramRunResultsRunErrorRequest request)
        {
            if (State != AdvancedFoodProgramRunResultsRunStateEnum.Running)
            {
                throw new InvalidOperationException("Cannot error unless it is in the Running State");
            }
            State = AdvancedFoodProgramRunResultsRunStateEnum.Error;
            Error = request.Error;
            UpdateDuration();
        }


        /// <summary>
        /// RunDate.Value relies on the run transition having set RunDate; a run started at t and
        /// completed 30 seconds later gets Duration 00:00:30.
        /// </summary>
        private void UpdateDuration()
        {
            Duration = DateTime.UtcNow - RunDate.Value;
        }
    }
}
