/*
 * Read model returned by the agreement handlers, carrying id, name, body, archived flag, ETag and
 * aggregate info; the constructor sets Archived to false explicitly.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Models
{
    public class TermsAndConditionsAgreementModel : IAggregateModel
    {
        public TermsAndConditionsAgreementModel()
        {
            Archived = false;
        }

		public string Id { get; set; }
        public string Name { get; set; }
		public string ETag { get; set; }
		public AggregateInfoModel AggregateInfo { get; set; }
		public string Body { get; set; }
		public bool Archived { get; set; }
    }
}
