/*
 * Holds the filter and paging inputs for listing questions; every filter is optional, and the
 * nullable ones stay null until a caller sets them.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Question.Models;

namespace Bratalor.Insights.Cloud.Domain.Question.Queries
{
    [Identifier("Questions")]
    public class QuestionGetAllQuery
    {
        #region Constructors

        public QuestionGetAllQuery()
        {
            // Paging is on by default, so a caller must set Paged to false explicitly to ask for
            // an unpaged list.
            this.Paged = true;
        }

        #endregion

        #region Properties

        public PageParametersModel PageParameters { get; set; }

        public IEnumerable<string> Ids { get; set; }

        public IEnumerable<string> QuestionnaireIds { get; set; }

        public string Name { get; set; }

        public string SearchText { get; set; }

        public bool? Archived { get; set; }

        public QuestionTypeEnum? Type { get; set; }

        /// <summary>
        /// Left null unless a caller supplies a cutoff date, so no default date is ever applied
        /// here.
        /// </summary>
        public DateTime? ModifiedOnOrAfter { get; set; }

        public string Language { get; set; }

        public bool Paged { get; set; }

        #endregion
    }
}
