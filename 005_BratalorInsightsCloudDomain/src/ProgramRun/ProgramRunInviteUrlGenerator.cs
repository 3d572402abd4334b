/*
 * Builds the customer-portal links for starting a program run and for viewing its report, as a
 * base URL followed by a query string. Both methods share one layout. It holds the account id, the
 * client id when the run has one, the run id and the inviting account's name. Then come a client
 * token when there is a client, and a run token computed from the account id, run id and
 * configured key. Passing a parent client switches to the child route and appends that parent's
 * remote account id.
 */
using System.Net;
using System.Text;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Client;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun
{
	public class ProgramRunInviteUrlGenerator
	{
		private readonly ICustomerPortalConfiguration customerPortalConfiguration;

		public ProgramRunInviteUrlGenerator(ICustomerPortalConfiguration customerPortalConfiguration)
		{
			this.customerPortalConfiguration = customerPortalConfiguration;
		}

		/// <summary>
		/// With no client and no parent, the result is BaseUrl +
		/// "/inviteprogramrunstart?accountid=A&amp;programrunid=R&amp;invitedby=N&amp;programruntoken=T",
		/// where N is the encoded account name and T is the computed token.
		/// </summary>
		public string GetStartUrl(ProgramRunModel programRun, AccountModel account, ClientModel parent = null)
		{
			var builder = new StringBuilder();

			if (parent != null)
			{
				builder.Append(customerPortalConfiguration.BaseUrl + "/invitechildprogramrunstart?");
			}
			else
			{
				builder.Append(customerPortalConfiguration.BaseUrl + "/inviteprogramrunstart?");
			}

			// The account name is URL encoded; the other values are appended as they are.
			builder.Append("accountid=" + programRun.AccountId);

			if (programRun.ClientId != null)
			{
				builder.Append("&clientid=" + programRun.ClientId);
			}

			builder.Append("&programrunid=" + programRun.Id);
			builder.Append("&invitedby=" + WebUtility.UrlEncode(account.Name));

			// The client token is computed from the account id, the client id and the configured
			// salt, so it appears only together with the clientid parameter.
			if (programRun.ClientId != null)
			{
			builder.Append("&clienttoken=" + ClientTokenCalculator.Calculate(programRun.AccountId, programRun.ClientId, customerPortalConfiguration.ClientTokenSalt));
			}

			builder.Append("&programruntoken=" + ProgramRunTokenCalculator.Calculate(programRun.AccountId, programRun.Id, customerPortalConfiguration.ProgramRunTokenKey));

			if (parent != null)
			{
				// parent.RemoteClient is read whenever a parent is passed, so a parent must carry
				// a remote client.
				builder.Append("&remoteaccountid=" + parent.RemoteClient.AccountId);
			}

			return builder.ToString();
		}

		/// <summary>
		/// Identical to GetStartUrl except for the two route names, so any change to the parameter
		/// layout has to be made in both methods.
		/// </summary>
		public string GetReportUrl(ProgramRunModel programRun, AccountModel account, ClientModel parent = null)
		{
			var builder = new StringBuilder();

			if (parent != null)
			{
				builder.Append(customerPortalConfiguration.BaseUrl + "/invitechildprogramrunreport?");
			}
			else
			{
				builder.Append(customerPortalConfiguration.BaseUrl + "/inviteprogramrunreport?");
			}

			builder.Append("accountid=" + programRun.AccountId);

			if (programRun.ClientId != null)
			{
				builder.Append("&clientid=" + programRun.ClientId);
			}

			builder.Append("&programrunid=" + programRun.Id);
			builder.Append("&invitedby=" + WebUtility.UrlEncode(account.Name));

			if (programRun.ClientId != null)
			{
			builder.Append("&clienttoken=" + ClientTokenCalculator.Calculate(programRun.AccountId, programRun.ClientId, customerPortalConfiguration.ClientTokenSalt));
			}

			builder.Append("&programruntoken=" + ProgramRunTokenCalculator.Calculate(programRun.AccountId, programRun.Id, customerPortalConfiguration.ProgramRunTokenKey));

			if (parent != null)
			{
				builder.Append("&remoteaccountid=" + parent.RemoteClient.AccountId);
			}

			return builder.ToString();
		}
	}
}
