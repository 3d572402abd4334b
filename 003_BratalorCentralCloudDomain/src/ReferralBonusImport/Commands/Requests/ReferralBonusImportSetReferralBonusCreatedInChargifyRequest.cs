/*
 * Empty request that the handler applies right after issuing the service credit on the
 * subscription.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests;

public class ReferralBonusImportSetReferralBonusCreatedInChargifyRequest :
	IReferralBonusImportRequest
{
	public ReferralBonusImportSetReferralBonusCreatedInChargifyRequest()
	{
		
	}
}
