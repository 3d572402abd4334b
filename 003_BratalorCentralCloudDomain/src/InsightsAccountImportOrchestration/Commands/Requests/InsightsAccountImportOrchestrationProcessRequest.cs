/*
 * Request to process an account-import orchestration run, carrying its filters and starting date;
 * the Required attribute makes data-annotation validation reject a request without Input.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Commands.Requests;

public class InsightsAccountImportOrchestrationProcessRequest : IInsightsAccountImportOrchestrationRequest, IAggregateRequest
{
	[Required]
	public InsightsAccountImportOrchestrationInputModel? Input { get; set; }
}
