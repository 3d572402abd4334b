/*
 * Answers account-email queries. Lookups by id and paged listings pass straight to the reader. The
 * populated-template query first reads the email by account and id. It then sends an
 * email-template command carrying the email's template id, version and placeholders, and returns
 * the stored email alongside the rendered result.
 */
using System.Threading;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Models;
using Bratalor.Insights.Cloud.Domain.Common.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Aggregate;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Queries
{
	public class AccountEmailQueryHandler : IAccountEmailQueryHandler
	{
		private readonly IEmailTemplateCommandHandler emailTemplateCommandHandler;
		private readonly IAccountEmailReader accountEmailReader;

		public AccountEmailQueryHandler(IAccountEmailReader accountEmailReader, IEmailTemplateCommandHandler emailTemplateCommandHandler)
		{
			this.emailTemplateCommandHandler = emailTemplateCommandHandler;
			this.accountEmailReader = accountEmailReader;
		}

		public async Task<AccountEmailModel> HandleAsync(AccountEmailGetByIdQuery query, CancellationToken cancellationToken = default)
		{
			return await accountEmailReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
		}

		public async Task<PagedResult<AccountEmailModel>> HandleAsync(AccountEmailGetAllQuery query, CancellationToken cancellationToken = default)
		{
			return await accountEmailReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
		}

		public async Task<AccountEmailWithDetailsModel> HandleAsync(AccountEmailGetPopulatedEmailTemplateByIdQuery query, CancellationToken cancellationToken = default)
		{
			// The email must exist and carry a template reference, because its EmailTemplate.Id
			// and Version are read on the next line.
			var schedule = await accountEmailReader.HandleAsync(new AccountEmailGetByIdQuery { AccountId = query.AccountId, Id = query.Id }, cancellationToken).ConfigureAwait(false);
			// Rendering goes through the template command handler, not a query, and the stored
			// version is passed on. The result reflects that version together with the email's own
			// placeholder dictionary.
			var populateEmailTemplate = await emailTemplateCommandHandler.HandleAsync(new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(new EmailTemplateIdentifier(
						   	schedule.EmailTemplate.Id), new EmailTemplateCreatePopulatedEmailTemplateRequest
							{
								Version = schedule.EmailTemplate.Version,
								PlaceholderDictionary = schedule.PlaceholderDictionary
							},
							""), 
							cancellationToken).ConfigureAwait(false);

			return new AccountEmailWithDetailsModel
			{	
				AccountEmail = schedule,
				PopulatedEmailTemplate = populateEmailTemplate
			};
		}
	}
}
