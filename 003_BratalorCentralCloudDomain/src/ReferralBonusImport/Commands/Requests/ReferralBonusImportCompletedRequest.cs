/*
 * Carries no data; ProcessAsync applies it to the aggregate after every processing step succeeds.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests;

public class ReferralBonusImportCompletedRequest :
	IReferralBonusImportRequest
{
	public ReferralBonusImportCompletedRequest()
	{
		
	}
}
