using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries
{

    /// <summary>
    /// QuestionOptionGroup get all query
    /// </summary>
    [Identifier("QuestionOptionGroups")]
    public class QuestionOptionGroupGetAllQuery
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuestionOptionGroupGetAllQuery"/> class.
        /// </summary>
        public QuestionOptionGroupGetAllQuery()
        {
            // Paged defaults to true, so a caller has to set it false to get every group in one
            // result.
            this.Paged = true;
        }

        /// <summary>
        /// Gets or sets the page parameters.
        /// </summary>
        /// <value>
        /// The page parameters.
        /// </value>
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Gets or sets the ids of the QuestionOptionGroups.
        /// </summary>
        /// <value>
        /// The ids of the QuestionOptionGroups.
        /// </value>
        public IEnumerable<string> Ids { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="QuestionOptionGroupGetAllQuery"/> is archived.
        /// </summary>
        /// <value>
        ///   <c>true</c> if archived; otherwise, <c>false</c>.
        /// </value>
        public bool? Archived { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="QuestionOptionGroupGetAllQuery"/> is paged.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enable paging; otherwise, <c>false</c>.
        /// </value>
        public bool Paged { get; set; }
    }
}
