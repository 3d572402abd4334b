/*
 * Identifies an account email by its parent AccountId and its own Id, plus an optional ETag. The
 * parameterless constructor leaves all three unset.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Commands
{
	public class AccountEmailIdentifier : AggregateIdentifier
	{
		public AccountEmailIdentifier() { }

		public AccountEmailIdentifier(string accountId, string id)
		{
			AccountId = accountId;
			Id = id;
		}

		public AccountEmailIdentifier(string accountId, string id, string eTag)
		{
			AccountId = accountId;
			Id = id;
			ETag = eTag;
		}

		[Identifier("Accounts")]
		public string AccountId { get; set; }

		/// <summary>
		/// The sealed override attaches the AccountEmails identifier kind to the base Id and
		/// prevents further overrides.
		/// </summary>
		[Identifier("AccountEmails")]
		public sealed override string Id { get; set; }
	}
}
