/*
 * Carries the error model that ProcessAsync records on the aggregate when a processing step
 * throws.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests;

public class ReferralBonusImportErrorRequest :
	IReferralBonusImportRequest
{
	[Required]
	public ErrorModel Error { get; set; } = null!;
}
