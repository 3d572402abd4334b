/*
 * Holds one Chargify Compass 5 product and enforces its rules in private setters. The id must be
 * non-blank, and the name non-blank and at most 100 characters. Aliases must be non-blank, at most
 * 100 characters each and unique after normalization. The constructor makes a new unarchived
 * product from an add request. Apply takes a change request and updates the aliases via
 * AliasManager before the name, then sets the archived flag. Both the constructor and Apply end by
 * checking that no alias normalizes to the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Aggregate
{
	public class ChargifyCompass5ProductAggregate : IAggregate
	{
		private string id;
		private string name;
		private IEnumerable<string> aliases;

		private ChargifyCompass5ProductAggregate() { }

		/// <summary>
		/// Aliases are never set here, so they stay null and the final check returns at once.
		/// </summary>
		public ChargifyCompass5ProductAggregate(ChargifyCompass5ProductIdentifier identifier, ChargifyCompass5ProductAddRequest request)
		{
			// Id
			Id = identifier.Id;

			// Archived
			Archived = false;

			// Name
			Name = request.Name;

			// Validate name vs aliases
			ValidateNameAndAliases();
		}

		[Identifier(CollectionNames.ChargifyCompass5Products)]
		public string Id
		{
			get { return id; }
			private set
			{
				// Id
				RequiredStringValidator.Validate(value, nameof(Id));

				id = value;
			}
		}

		public string Name
		{
			get { return name; }
			private set
			{
                // Name
                RequiredStringValidator.Validate(value, nameof(Name));

				// A name of exactly 100 characters is accepted; one of 101 throws.
				if (value.Length > 100)
				{
					throw new ArgumentException($"Invalid name '{value}'. Name cannot be longer that 100 characters.");
				}

				name = value;
			}
		}

        public IEnumerable<string> Aliases
        {
            get { return aliases; }
            private set
            {
                // Aliases
                if (value == null || !value.Any())
                {
                    // Null and empty input both store null, so readers see either null or a
                    // non-empty sequence.
                    aliases = null;
                    return;
                }

                if (value.Any(a => string.IsNullOrEmpty(a)))
                {
                    throw new ArgumentException($"Aliases cannot contain items that are blank.");
                }

                if (value.Any(a => a.Length > 100))
                {
                    throw new ArgumentException($"Aliases cannot contain items longer that 100 characters.");
                }

                // Compares the count of distinct normalized aliases with the raw count. Two
                // aliases that normalize alike give 1 against 2, which throws.
                if (value.Select(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full)).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException($"Aliases cannot contain duplicates.");
                }

                // OrderBy is deferred, so the stored sequence is sorted each time it is
                // enumerated.
                aliases = value.OrderBy(a => a);
            }
        }

		public bool Archived { get; private set; }

		/// <summary>
		/// Throws InvalidOperationException if any alias equals the name after full normalization.
		/// With no aliases there is nothing to compare.
		/// </summary>
		private void ValidateNameAndAliases()
		{
            if (Aliases == null || !Aliases.Any())
            {
                return;
            }

            if (Aliases.Any(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full) == StringNormalizer.Normalize(Name, StringNormalizerLevelEnum.Full)))
            {
                throw new InvalidOperationException("Name cannot be in the aliases.");
            }
        }

		/// <summary>
		/// Aliases are computed from the current name before it is replaced, because AliasManager
		/// receives both the new name and the old one.
		/// </summary>
		public void Apply(ChargifyCompass5ProductChangeRequest request)
		{
			// Name
			RequiredStringValidator.Validate(request.Name, nameof(Name));

			// Aliases
			Aliases = AliasManager.UpdateAliases(Aliases, request.Name, Name);

            // Name
            Name = request.Name;

			// Archived
			Archived = request.Archived;

			// Validate name vs aliases
			ValidateNameAndAliases();
		}
	}
}
