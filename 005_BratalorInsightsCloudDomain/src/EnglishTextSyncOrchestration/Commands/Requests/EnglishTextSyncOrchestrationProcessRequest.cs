/*
 * Request that processes an English text sync orchestration. It carries the orchestration's input
 * model, which validation requires.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Commands.Requests
{
  public class EnglishTextSyncOrchestrationProcessRequest : IEnglishTextSyncOrchestrationRequest
  {
    [Required]
    public EnglishTextSyncOrchestrationInputModel Input { get; set; }
  }
}
