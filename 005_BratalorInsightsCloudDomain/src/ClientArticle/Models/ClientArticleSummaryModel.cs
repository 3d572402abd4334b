/*
 * Slim projection holding only a client article's id and last-sent date.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Models
{
    public class ClientArticleSummaryModel
    {
        public string Id { get; set; }

        public DateTime LastSentDate { get; set; }
    }
}
