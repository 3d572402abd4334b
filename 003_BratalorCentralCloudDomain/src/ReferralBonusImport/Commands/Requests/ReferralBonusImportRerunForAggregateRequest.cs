/*
 * Passes the rerun Force flag to the aggregate; it defaults to false.
 */
namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests;

public class ReferralBonusImportRerunForAggregateRequest
{
	public ReferralBonusImportRerunForAggregateRequest()
	{
		Force = false;
	}

	public bool Force { get; set; }
}
