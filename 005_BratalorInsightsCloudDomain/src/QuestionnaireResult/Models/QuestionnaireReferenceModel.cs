/*
 * Points to a questionnaire by its id and version number.
 */
namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models
{
	public class QuestionnaireReferenceModel
	{
		public string Id { get; set; }

		public int Version { get; set; }
	}
}
