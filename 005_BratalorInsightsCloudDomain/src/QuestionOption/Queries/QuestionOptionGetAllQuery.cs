/*
 * Filter and paging input for listing question options. Paged starts true. Archived and
 * ModifiedOnOrAfter are nullable so they can be left unset, and Ids, Name and Language may stay
 * null.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Queries
{
    [Identifier("QuestionOptions")]
    public class QuestionOptionGetAllQuery
    {
        public QuestionOptionGetAllQuery()
        {
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        public IEnumerable<string> Ids { get; set; }

        public string Name { get; set; }

        public bool? Archived { get; set; }

        public bool Paged { get; set; }

        public DateTime? ModifiedOnOrAfter { get; set; }

        public string Language { get; set; }
    }
}
