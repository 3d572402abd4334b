/*
 * Describes a stored questionnaire result, scoped to an account and client. It records which
 * questionnaire version was answered and holds one answer string per question. AggregateInfo and
 * ETag carry aggregate metadata.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models
{
	public class QuestionnaireResultModel : IAggregateModel
	{
		public string AccountId { get; set; }

		public string ClientId { get; set; }

		public string Id { get; set; }
	
		public string ETag { get; set; }
		
		public AggregateInfoModel AggregateInfo { get; set ;}
		
		public int QuestionnaireVersion { get; set; }
		
		public IEnumerable<QuestionnaireResultQuestionResultModel> QuestionResults { get; set; }
	}
}
