/*
 * Identifies an account credit record by Id, with an optional ETag. The parameterless constructor
 * leaves both unset.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountCredit.Commands
{
	public class AccountCreditIdentifier : AggregateIdentifier
	{
		public AccountCreditIdentifier() { }

		public AccountCreditIdentifier(string id)
		{
			Id = id;
		}

		public AccountCreditIdentifier(string id, string eTag)
		{
			Id = id;
			ETag = eTag;
		}

		/// <summary>
		/// The sealed override attaches the AccountCredits identifier kind to the inherited Id and
		/// stops subclasses from overriding it again.
		/// </summary>
		[Identifier("AccountCredits")]
		public sealed override string Id { get; set; }
	}
}
