/*
 * Tracks one results-generation run through a fixed lifecycle: created as Waiting, moved to
 * Running by the run request, then finished as Completed or Error. Each Apply checks the current
 * state first and throws InvalidOperationException on any other order, so a run cannot complete
 * twice or fail before it starts. Times come from DateTime.UtcNow. Duration is zero while the run
 * is running and becomes the elapsed time at finish.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Aggregate.Entities
{
    public class MethylationProgramRunResultsRunEntity
    {
        private MethylationProgramRunResultsRunEntity() { }

        public MethylationProgramRunResultsRunEntity(MethylationProgramRunGenerateResultsRequest request)
        {
            CreateDate = DateTime.UtcNow;
            State = MethylationProgramRunResultsRunStateEnum.Waiting;
            RunDate = null;
            Duration = null;
            Error = null;
        }

        public void Apply(MethylationProgramRunResultsRunRunRequest request)
        {
            if(State != MethylationProgramRunResultsRunStateEnum.Waiting)
            {
                throw new InvalidOperationException("Cannot run unless it is in the Waiting State");
            }

            State = MethylationProgramRunResultsRunStateEnum.Running;
            // The RunDate stored here is the start point that UpdateDuration subtracts from.
            RunDate = DateTime.UtcNow;
            Duration = TimeSpan.Zero;
        }

        public void Apply(MethylationProgramRunResultsRunCompletedRequest request)
        {
            if(State != MethylationProgramRunResultsRunStateEnum.Running)
            {
                throw new InvalidOperationException("Cannot complete unless it is in the Running State");
            }

            State = MethylationProgramRunResultsRunStateEnum.Completed;

            UpdateDuration();
        }

        public void Apply(MethylationProgramRunResultsRunErrorRequest request)
        {
            if(State != MethylationProgramRunResultsRunStateEnum.Running)
            {
                throw new InvalidOperationException("Cannot error unless it is in the Running State");
            }

            State = MethylationProgramRunResultsRunStateEnum.Error;
            // Only the error path stores text, so completed runs keep Error null.
            Error = request.Error;

            UpdateDuration();
        }

        private void UpdateDuration()
        {
            // RunDate has a value on both Apply paths here. They require Running, which Apply
            // reaches only through the run request that sets RunDate.
            Duration = DateTime.UtcNow - RunDate.Value;
        }

        public MethylationProgramRunResultsRunStateEnum State { get; set; }
        public DateTime CreateDate { get; private set; }
        public DateTime? RunDate { get; private set; }
        public TimeSpan? Duration { get; private set; }
        public String Error { get; private set; }
    }
}
