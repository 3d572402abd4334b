/*
 * Tracks one account sync run as a small state machine. Construction, or a start-update request,
 * puts it in Running, stamps RunDate with the current UTC time, and clears Duration and Error. A
 * completed or error request then ends the run and measures Duration from RunDate. Only a
 * completed run copies RunDate into LastCompletedRunDate, so that value survives later restarts
 * and failures.
 */
using System;
using Newtonsoft.Json;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;
using ZettaVision.CloudCore.Domain.Run.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Aggregate
{
    public class ArticleRecommendationAccountSyncAggregate : IAggregate
    {
        private string id;

        [Identifier("ArticleRecommendationAccountSyncs")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }
        public DateTime RunDate { get; set; }
        public TimeSpan Duration { get; set; }

        public string Error { get; private set; }
        public RunStateEnum State { get; private set; }
        public DateTime? LastCompletedRunDate { get; private set; }

        /// <summary>
        /// This is the parameterless constructor used for JSON deserialization, and it skips the
        /// Running defaults that the public constructor sets.
        /// </summary>
        [JsonConstructor]
        private ArticleRecommendationAccountSyncAggregate() { }

        public ArticleRecommendationAccountSyncAggregate(
            ArticleRecommendationAccountSyncIdentifier identifier,
            ArticleRecommendationAccountSyncCreateRequest request)
        {
            Id = identifier.Id;
            State = RunStateEnum.Running;
            RunDate = DateTime.UtcNow;
            Duration = TimeSpan.Zero;
            Error = null;
        }

        public void Apply(ArticleRecommendationAccountSyncStartUpdateRequest request)
        {
            State = RunStateEnum.Running;
            RunDate = DateTime.UtcNow;
            Duration = TimeSpan.Zero;
            Error = null;
        }

        public void Apply(RunCompletedRequest request)
        {
            State = RunStateEnum.Completed;
            UpdateDuration();
            LastCompletedRunDate = RunDate;
        }

        public void Apply(RunErrorRequest request)
        {
            State = RunStateEnum.Error;
            Error = request.Error;
            UpdateDuration();
        }

        /// <summary>
        /// Duration is the time from RunDate to now. For example, a run started at 10:00:00 UTC and
        /// ended at 10:02:30 gives 2 minutes 30 seconds. RunDate itself stays as the start time.
        /// </summary>
        protected void UpdateDuration() => Duration = DateTime.UtcNow - RunDate;
    }
}
