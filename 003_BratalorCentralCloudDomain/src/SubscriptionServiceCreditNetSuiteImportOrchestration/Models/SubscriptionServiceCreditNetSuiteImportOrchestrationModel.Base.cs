/*
 * Extends the framework OrchestrationModel with a required Input and an optional Progress; this is
 * the type every query handler overload returns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Models
{
    public class SubscriptionServiceCreditNetSuiteImportOrchestrationModel : OrchestrationModel 
	{
		[Required]
		public SubscriptionServiceCreditNetSuiteImportOrchestrationInputModel Input { get; set; } = default;
		public SubscriptionServiceCreditNetSuiteImportOrchestrationProgressModel Progress { get; set; } = default;
	}
}
