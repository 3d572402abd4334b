/*
 * Plain data holder for a questionnaire entry with no validation attributes.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientAvailableQuestionnaireModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Nullable, so readers must handle a missing date.
        /// </summary>
        public DateTime? ResultCreateDate { get; set; }
        public bool AllowedWhenInactive { get; set; }
    }
}
