/*
 * Asks the sync to process one batch; its required input carries the partner id sent as AfterId to
 * the partner listing.
 */
namespace Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Commands.Requests;
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Models;
public class SalesforcePartnerSyncOrchestrationProcessRequest : ISalesforcePartnerSyncOrchestrationRequest
{
    [Required]
    public SalesforcePartnerSyncOrchestrationInputModel Input { get; set; }
}
