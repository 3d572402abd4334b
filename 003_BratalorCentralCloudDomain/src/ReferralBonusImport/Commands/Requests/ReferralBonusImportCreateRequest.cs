/*
 * Input for creating an import: customer, referral and type together determine the import id, and
 * only the LucidPurchase type is accepted.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests;

public class ReferralBonusImportCreateRequest :
	IReferralBonusImportRequest
{
	[Required]
	public string? CustomerId { get; set; }
	[Required]
	public ReferralBonusReferralModel Referral { get; set; } = null!;
	[Required]
	public ReferralBonusTypeEnum Type { get; set; }
}
