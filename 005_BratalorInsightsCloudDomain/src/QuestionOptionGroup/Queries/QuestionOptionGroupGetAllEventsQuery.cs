using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries
{
    /// <summary>
    /// QuestionOptionGroup query AggregateEvent
    /// </summary>
    [Identifier("Events")]
    public class QuestionOptionGroupGetAllEventsQuery
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuestionOptionGroupGetAllEventsQuery"/> class.
        /// </summary>
        public QuestionOptionGroupGetAllEventsQuery()
        {
            // By default events come back in normal order; set OrderReversed to get them reversed.
            this.OrderReversed = false;
        }

        /// <summary>
        /// Gets or sets the identifier
        /// </summary>
        [Identifier("QuestionOptionGroups")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the page parameters.
        /// </summary>
        /// <value>
        /// The page parameters.
        /// </value>
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether OrderReversed.
        /// </summary>
        /// <value>
        ///  The order reversed.
        /// </value>
        public bool OrderReversed { get; set; }
    }
}
