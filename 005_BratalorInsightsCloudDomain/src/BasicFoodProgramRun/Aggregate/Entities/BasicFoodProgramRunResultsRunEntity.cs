/*
 * Tracks one results-generation run through the states Waiting, Running, then Completed or Error.
 * Creation stamps CreateDate in UTC and leaves the run Waiting with no run date, duration or
 * error. Each Apply checks the current state before moving on, so the order must be create, run,
 * then complete or error. Any other order of Apply calls throws InvalidOperationException.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Aggregate.Entities;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Aggregate.Entities
{
    public class BasicFoodProgramRunResultsRunEntity
    {
        private BasicFoodProgramRunResultsRunEntity()
        {
        }

        public BasicFoodProgramRunResultsRunEntity(BasicFoodProgramRunGenerateResultsRequest request)
        {
            CreateDate = DateTime.UtcNow;
            State = BasicFoodProgramRunResultsRunStateEnum.Waiting;
            RunDate = null;
            Duration = null;
            Error = null;
        }

        public void Apply(BasicFoodProgramRunResultsRunRunRequest request)
        {
            if (State != BasicFoodProgramRunResultsRunStateEnum.Waiting)
            {
                throw new InvalidOperationException("Cannot run unless it is in the Waiting State");
            }
            State = BasicFoodProgramRunResultsRunStateEnum.Running;
            // RunDate is set only here, so UpdateDuration can safely read RunDate.Value after the
            // Running check. Duration starts at zero.
            RunDate = DateTime.UtcNow;
            Duration = TimeSpan.Zero;
        }

        public void Apply(BasicFoodProgramRunResultsRunCompletedRequest request)
        {
            if (State != BasicFoodProgramRunResultsRunStateEnum.Running)
            {
                throw new InvalidOperationException("Cannot complete unless it is in the Running State");
            }
            State = BasicFoodProgramRunResultsRunStateEnum.Completed;
            UpdateDuration();
        }

        public void Apply(BasicFoodProgramRunResultsRunErrorRequest request)
        {
            if (State != BasicFoodProgramRunResultsRunStateEnum.Running)
            {
                throw new InvalidOperationException("Cannot error unless it is in the Running State");
            }
            State = BasicFoodProgramRunResultsRunStateEnum.Error;
            // The error text is stored exactly as it arrives in the request.
            Error = request.Error;
            UpdateDuration();
        }

        /// <summary>
        /// Elapsed time since RunDate, with UTC on both sides. Example: a run at 10:00:00 that
        /// completes at 10:00:45 gets a Duration of 45 seconds.
        /// </summary>
        private void UpdateDuration()
        {
            Duration = DateTime.UtcNow - RunDate.Value;
        }

        public BasicFoodProgramRunResultsRunStateEnum State { get; set; }

        public DateTime CreateDate { get; private set; }

        public DateTime? RunDate { get; private set; }

        public TimeSpan? Duration { get; private set; }

        public string Error { get; private set; }
    }
}
