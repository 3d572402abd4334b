/*
 * Holds the state of an Insights distributor and enforces its rules through private setters. Id is
 * required, and Name is required and at most 100 characters. Aliases are either null or non-blank
 * entries of at most 100 characters with no duplicates after normalization. The constructor
 * creates an unarchived distributor with no aliases. Apply renames it, lets AliasManager derive
 * the new aliases from the old name, and sets Archived. After either one, the name must not match
 * any alias once both are normalized.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Aggregate
{
	using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands;
	using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands.Requests;
	using Bratalor.Central.Cloud.Domain.Common;
	using Bratalor.Central.Cloud.Domain.Common.Models;
	using ZettaVision.CloudCore.Domain;
	using ZettaVision.CloudCore.Domain.Exceptions;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class ChargifyInsightsDistributorAggregate : IAggregate
	{
		private string id;

		[Identifier("ChargifyInsightsDistributors")]
		public string Id
		{
			get => this.id;
			private set
			{
				RequiredStringValidator.Validate(value, nameof(this.Id));

				this.id = value;
			}
		}

		private string name;

		public string Name
		{
			get => this.name;
			private set
			{
				RequiredStringValidator.Validate(value, nameof(this.Name));

				const int NameMaxLength = 100;
				if (value.Length > NameMaxLength)
				{
					throw new ArgumentException($"Invalid name '{value}'. Name cannot be longer that {NameMaxLength} characters.");
				}

				this.name = value;
			}
		}

		private IEnumerable<string> aliases;

		public IEnumerable<string> Aliases
		{
			get => this.aliases;
			// Null or empty input is stored as null. Duplicates are compared in normalized form,
			// so for example a, b, a gives 2 distinct values out of 3 and throws. Accepted aliases
			// are kept in ascending order.
			private set
			{
				if (value == null || !value.Any())
				{
					this.aliases = null;
					return;
				}

				//check if list contains any empty strings
				if (value.Any(a => string.IsNullOrEmpty(a)))
				{
					throw new ArgumentException("Aliases cannot contain items that are blank.");
				}

				//check that no alias is longer than 100 characters
				if (value.Any(a => a.Length > 100))
				{
					throw new ArgumentException("Aliases cannot contain items longer that 100 characters.");
				}

				//check if list contains any duplicates
				if (value.Select(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full)).Distinct().Count() != value.Count())
				{
					throw new ArgumentException("Aliases cannot contain duplicates.");
				}

				this.aliases = value.OrderBy(a => a);
			}
		}

		public bool Archived { get; private set; }

		private ChargifyInsightsDistributorAggregate()
		{
		}

		public ChargifyInsightsDistributorAggregate(ChargifyInsightsDistributorIdentifier identifier, ChargifyInsightsDistributorAddRequest request)
		{
			this.Id = identifier.Id;
			this.Archived = false;
			this.Name = request.Name;
			this.ValidateNameAndAliases();
		}

		private void ValidateNameAndAliases()
		{
			if (this.Aliases == null || !this.Aliases.Any())
			{
				return;
			}

			if (this.Aliases.Any(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full) == StringNormalizer.Normalize(this.Name, StringNormalizerLevelEnum.Full)))
			{
				throw new InvalidOperationException("Name cannot be in the aliases.");
			}
		}

		/// <summary>
		/// Aliases are recomputed before Name is overwritten, so AliasManager still receives the
		/// old name, and the result goes through the Aliases setter checks. The final check then
		/// rejects a new name that equals any alias.
		/// </summary>
		public void Apply(ChargifyInsightsDistributorChangeRequest request)
		{
			RequiredStringValidator.Validate(request.Name, nameof(this.Name));

			this.Aliases = AliasManager.UpdateAliases(this.Aliases, request.Name, this.Name);

			this.Name = request.Name;
			this.Archived = request.Archived;

			this.ValidateNameAndAliases();
		}
	}
}
