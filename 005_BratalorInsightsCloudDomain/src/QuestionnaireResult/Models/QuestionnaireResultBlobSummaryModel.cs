/*
 * Holds a summary of a stored questionnaire result: account, client and result ids, its ETag and
 * the blob's last modified time.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models
{
	public class QuestionnaireResultBlobSummaryModel
	{
		public string AccountId { get; set; }

        public string ClientId { get; set; }

		public string Id { get; set; }
		
		public string ETag { get; set; }
	
		public DateTime? BlobLastModifiedDate { get; set; }
	}
}
