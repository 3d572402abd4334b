/*
 * Asks for one page of result summaries across an account. BlobModifiedOnOrAfter, when set, keeps
 * only summaries whose blob changed at or after that time.
 */
using System;

using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries
{
    [Identifier("QuestionnaireResults")]
    public class QuestionnaireResultGetAllSummariesFromAccountQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }
        public PageParametersModel PageParameters { get; set; }
        public DateTime? BlobModifiedOnOrAfter { get; set; }
    }
}
