/*
 * Empty request type that implements the referral bonus import request interface and holds no
 * fields.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests
{
	public class ReferralBonusImportProcessRequest :
		IReferralBonusImportRequest
	{
		public ReferralBonusImportProcessRequest()
		{

		}
	}
}
