/*
 * Carries the inputs for creating a run: a client id or prospective client, remote options,
 * advanced food account settings and an email flag. The defaults are not remote and send email.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests
{
	public class AdvancedFoodProgramRunCreateRequest : IAdvancedFoodProgramRunRequest
	{
		public AdvancedFoodProgramRunCreateRequest()
		{
			Remote = false;
			SendEmail = true;
		}

		[Required]
		public bool Remote { get; set; }
		public string ClientId { get; set; }
		public ProgramRunProspectiveClientModel ProspectiveClient { get; set; }
		public bool? RemoteShowProfessionalProducts { get; set; }
		public Bratalor.Insights.Cloud.Domain.Account.Models.AccountSettingsAdvancedFoodModel Settings { get; set; }
		public bool SendEmail { get; set; }
	}
}
