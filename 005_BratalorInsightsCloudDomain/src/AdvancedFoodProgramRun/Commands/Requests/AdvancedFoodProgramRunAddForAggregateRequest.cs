/*
 * Carries the data the aggregate constructor reads to start a new run; UseAccountFoods defaults to
 * false.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests
{
	public class AdvancedFoodProgramRunAddForAggregateRequest :
		IAdvancedFoodProgramRunRequest
	{
		public AdvancedFoodProgramRunAddForAggregateRequest()
		{
			UseAccountFoods = false;
		}

		public string ClientId { get; set; }
		public ClientContextModel ClientContext { get; set; }

		[Required]
		public Models.AdvancedFoodProgramRunSettingsModel Settings { get; set; }

		public bool UseAccountFoods { get; set; }

		public string SparkScanId { get; set; }

		/// <summary>
		/// Including "advancedfood" makes the aggregate start without its default questionnaire
		/// result.
		/// </summary>
		public IEnumerable<string> ExcludedQuestionnaireIds { get; set; }
	}
}
