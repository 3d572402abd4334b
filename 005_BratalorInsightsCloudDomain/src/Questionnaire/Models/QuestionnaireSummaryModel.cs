/*
 * Holds only a questionnaire's id and name.
 */
namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Models
{
    public class QuestionnaireSummaryModel
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
