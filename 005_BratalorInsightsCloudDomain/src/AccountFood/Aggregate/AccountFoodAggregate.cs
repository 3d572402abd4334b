/*
 * An account food aggregate holding only its parent account id and its own id, both copied from
 * the identifier at construction. Both setters are private and pass values through
 * RequiredStringValidator, so the ids are set only inside this class. The create request is
 * accepted, but none of its contents are read.
 */
using Bratalor.Insights.Cloud.Domain.AccountFood.Commands;
using Bratalor.Insights.Cloud.Domain.AccountFood.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Aggregate;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Aggregate
{
	public class AccountFoodAggregate : IAggregate
	{
		private string accountId;
		private string id;

		#region Constructors

		/// <summary>
		/// Sets nothing, so the validating setters do not run through this constructor.
		/// </summary>
		private AccountFoodAggregate() { }

		public AccountFoodAggregate(AccountFoodIdentifier identifier, AccountFoodCreateRequest request)
		{
			AccountId = identifier.AccountId;
			Id = identifier.Id;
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
			private set
			{
				RequiredStringValidator.Validate(value, nameof(AccountId));

				accountId = value;
			}
		}

		/// <summary>
		/// The accountFood aggregate identifier.
		/// </summary>
		[Identifier("AccountFoods")]
		public string Id
		{
			get { return id; }
			private set
			{
				RequiredStringValidator.Validate(value, nameof(Id));

				id = value;
			}
		}

		#endregion /Public Properties
	}
}
