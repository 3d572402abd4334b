/*
 * Tracks one results generation run through a small state machine. It starts Waiting, with a copy
 * of the compass settings when given. The run request moves it to Running and stamps RunDate. It
 * then ends in Completed or Error, each recording the time elapsed since RunDate. Requests applied
 * out of this order throw InvalidOperationException.
 */
using System;
using Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate.Entities
{
    public class CompassProgramRunResultsRunEntity
    {
        private CompassProgramRunResultsRunEntity()
        {
        }

        public CompassProgramRunResultsRunEntity(CompassProgramRunGenerateResultsRequest request)
        {
            // All timestamps are UTC, so durations are not affected by local clock offsets.
            CreateDate = DateTime.UtcNow;
            State = CompassProgramRunResultsRunStateEnum.Waiting;
            RunDate = null;
            Duration = null;
            Error = null;

            // Settings stay null when the request carries none.
            Settings = request.Settings == null ? null : new AccountSettingsCompassValueObject(request.Settings);
        }

        public void Apply(CompassProgramRunResultsRunRunRequest request)
        {
            if(State != CompassProgramRunResultsRunStateEnum.Waiting)
                throw new InvalidOperationException("Cannot run unless it is in the Waiting State");
            
            State = CompassProgramRunResultsRunStateEnum.Running;
            RunDate = DateTime.UtcNow;
            // Duration holds zero while running and is filled in when the run ends.
            Duration = TimeSpan.Zero;
        }

        public void Apply(CompassProgramRunResultsRunCompletedRequest request)
        {
            if(State != CompassProgramRunResultsRunStateEnum.Running)
                throw new InvalidOperationException("Cannot complete unless it is in the Running State");
            
            State = CompassProgramRunResultsRunStateEnum.Completed;
            UpdateDuration();
        }

        public void Apply(CompassProgramRunResultsRunErrorRequest request)
        {
            if(State != CompassProgramRunResultsRunStateEnum.Running)
                throw new InvalidOperationException("Cannot error unless it is in the Running State"); 
            
            State = CompassProgramRunResultsRunStateEnum.Error;
            // The error text is recorded only on this path; completed runs keep a null Error.
            Error = request.Error;
            UpdateDuration();
        }

        private void UpdateDuration()
        {
            // Both callers require the Running state, which is entered only after RunDate is set,
            // so RunDate.Value is non-null here.
            Duration = DateTime.UtcNow - RunDate.Value;
        }

        /// <summary>
        /// State has a public setter, so direct assignment bypasses the transition checks in the
        /// Apply methods.
        /// </summary>
        public CompassProgramRunResultsRunStateEnum State { get; set; }
        public DateTime CreateDate { get; private set; }
        public DateTime? RunDate { get; private set; }
        public TimeSpan? Duration { get; private set; }
        public string Error { get; private set; }
        /// <summary>
        /// Settings is also publicly settable after construction.
        /// </summary>
        public AccountSettingsCompassValueObject Settings { get; set; }
    }
}
