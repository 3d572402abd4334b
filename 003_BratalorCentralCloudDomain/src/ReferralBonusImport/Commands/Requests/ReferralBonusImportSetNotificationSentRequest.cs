/*
 * Empty request that the handler applies right after sending the earned-bonus notification.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests;

public class ReferralBonusImportSetNotificationSentRequest :
	IReferralBonusImportRequest
{
	public ReferralBonusImportSetNotificationSentRequest()
	{
		
	}
}
