/*
 * Tracks one processing run of a voice through the states Waiting, Running, Completed and Error,
 * recording when it was created and run, how long it took and any error message. Each Apply
 * overload checks the current state before moving on. Waiting may go to Running or Error, Running
 * may go to Completed or Error, and no overload leaves Completed or Error. All times come from
 * DateTime.UtcNow.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.Aggregate.Entities
{
    using System;

    using ZettaVision.CloudCore.Domain.Run.Models;

    using Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests;

    public class SparkScanVoiceProcessInfoEntity
    {
        SparkScanVoiceProcessInfoEntity()
        {
        }

        /// <summary>
        /// The request's contents are not read; every new process starts Waiting with no run date,
        /// duration or error.
        /// </summary>
        public SparkScanVoiceProcessInfoEntity(SparkScanVoiceProcessInfoCreateRequest request)
        {
            this.CreatedDate = DateTime.UtcNow;
            this.State = RunStateEnum.Waiting;
            this.Error = null;
            this.RunDate = null;
            this.Duration = null;
        }

        public string Error { get; set; }

        public RunStateEnum State { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? RunDate { get; set; }

        public TimeSpan? Duration { get; set; }

        public void Apply(SparkScanVoiceProcessInfoRunRequest request)
        {
            if (this.State != RunStateEnum.Waiting)
            {
                throw new InvalidOperationException("State must be Waiting to start processing.");
            }

            this.State = RunStateEnum.Running;
            this.Error = null;
            this.RunDate = DateTime.UtcNow;
            // Duration starts at zero and is replaced when the run completes or errors.
            this.Duration = TimeSpan.Zero;
        }

        public void Apply(SparkScanVoiceProcessInfoErrorRequest request)
        {
            if (this.State != RunStateEnum.Running && this.State != RunStateEnum.Waiting)
            {
                throw new InvalidOperationException("State must be Running or Waiting to log an error.");
            }

            this.State = RunStateEnum.Error;
            this.Error = request.Error ?? throw new ArgumentNullException(nameof(request.Error));
            var now = DateTime.UtcNow;
            // If the error arrives while the process is still Waiting, RunDate is null, so the
            // lifted subtraction leaves Duration null.
            this.Duration = now - this.RunDate;
        }

        public void Apply(SparkScanVoiceProcessInfoCompletedRequest request)
        {
            if (this.State != RunStateEnum.Running)
            {
                throw new InvalidOperationException("State must be Running to mark Completed.");
            }

            this.State = RunStateEnum.Completed;
            var now = DateTime.UtcNow;
            // Example: a run started at 10:00:00 and completed at 10:00:05 UTC gives a Duration of
            // five seconds.
            this.Duration = now - this.RunDate;
        }
    }
}
