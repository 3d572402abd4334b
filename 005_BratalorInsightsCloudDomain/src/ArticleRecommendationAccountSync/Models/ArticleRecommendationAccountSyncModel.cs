/*
 * Describes a sync run as returned by the command and query handlers. It mirrors the aggregate's
 * state and adds Id, ETag and aggregate info. The EnumDataType attribute lets validation reject
 * values that are not in RunStateEnum.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Run.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Models
{
    public class ArticleRecommendationAccountSyncModel : IAggregateModel
    {
        public string Id { get; set; }
        public string ETag { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }

        public string Error { get; set; }
        public DateTime RunDate { get; set; }
        public TimeSpan Duration { get; set; }
        [EnumDataType(typeof(RunStateEnum))]
        public RunStateEnum State { get; set; }
        public DateTime? LastCompletedRunDate { get; set; }
    }
}
