/*
 * Describes a questionnaire list query. Its optional filters are an id set, an archived flag, an
 * earliest blob modification time and a language, and it has its own page parameters.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Queries
{
    [Identifier("Questionnaires")]
    public class QuestionnaireGetAllQuery
    {
        public QuestionnaireGetAllQuery()
        {
            // Paging stays on unless a caller sets Paged to false.
            Paged = true;
        }

        public IEnumerable<string> Ids { get; set; }

        public PageParametersModel PageParameters { get; set; }
        public DateTime? BlobModifiedOnOrAfter { get; set; }
        public bool? Archived { get; set; }
        public bool Paged { get; set; }
        public string Language { get; set; }
    }
}
