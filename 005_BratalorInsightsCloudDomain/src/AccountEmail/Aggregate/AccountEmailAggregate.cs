/*
 * An account email aggregate: the owning account id, its own id, an email template reference and
 * placeholder values. The public constructor takes the ids from the identifier and the template
 * and placeholders from the create request. The id setters run each value through
 * RequiredStringValidator, and the template setter refuses null. The private parameterless
 * constructor assigns nothing, so none of those setters run through it.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Commands;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.Entities;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Aggregate
{
	public class AccountEmailAggregate : IAggregate
	{
		private string accountId;
		private string id;

		private EmailTemplateReferenceEntity emailTemplate;

		#region Constructors

		private AccountEmailAggregate() { }

		public AccountEmailAggregate(AccountEmailIdentifier identifier, AccountEmailCreateRequest request)
		{
			AccountId = identifier.AccountId;
			Id = identifier.Id;

			// A null request template still reaches the EmailTemplate setter as null, and the
			// setter throws ArgumentNullException. A create request without a template therefore
			// cannot produce an aggregate.
			EmailTemplate = request.EmailTemplate == null ? null : new EmailTemplateReferenceEntity(request.EmailTemplate);

			// The request's dictionary reference is stored as given, with no null check.
			PlaceholderDictionary = request.PlaceholderDictionary;
		}

		#endregion /Constructors

		#region Public Properties

		/// <summary>
		/// The parent account identifier.
		/// </summary>
		[Identifier("Accounts")]
		public string AccountId
		{
			get { return accountId; }
			set
			{
				RequiredStringValidator.Validate(value, nameof(AccountId));

				accountId = value;
			}
		}

		/// <summary>
		/// The accountEmail aggregate identifier.
		/// </summary>
		[Identifier("AccountEmails")]
		public string Id
		{
			get { return id; }
			set
			{
				RequiredStringValidator.Validate(value, nameof(Id));

				id = value;
			}
		}

		public EmailTemplateReferenceEntity EmailTemplate
		{
			get { return emailTemplate; }
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException(nameof(EmailTemplate));
				}

				emailTemplate = value;
			}
		}

		public Dictionary<string, string> PlaceholderDictionary { get; set; }

		#endregion /Public Properties
	}
}
