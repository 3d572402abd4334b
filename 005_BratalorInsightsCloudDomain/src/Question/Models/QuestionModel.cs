/*
 * Read form of a question, as returned by the repository's insert and update in the command
 * handler. It adds Id, ETag and AggregateInfo to the aggregate's fields, and the constructor
 * starts Archived at false.
 */
using System;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Question.Models
{
    public class QuestionModel : IAggregateModel
    {
        public QuestionModel()
        {
            Archived = false;
        }

        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        public string Name { get; set; }

        public QuestionTypeEnum Type { get; set; }

        public ClientRestrictionsModel ClientRestrictions { get; set; }

        public string QuestionOptionGroupId { get; set; }

        public bool Archived { get; set; }
    }
}
