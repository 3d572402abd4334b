/*
 * Rerun input; Force, false by default, lets the handler skip the ten-minute lock check.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests;

public class ReferralBonusImportRerunRequest :
	IReferralBonusImportRequest
{
	public ReferralBonusImportRerunRequest()
	{
		Force = false;
	}

	public bool Force { get; set; }
}
