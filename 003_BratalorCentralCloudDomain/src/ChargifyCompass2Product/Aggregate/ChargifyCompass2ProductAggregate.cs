/*
 * Holds the state of one Compass2 product and enforces its rules through private setters. Id is
 * required; Name is required and at most 100 characters; Aliases, when present, must be non-blank,
 * at most 100 characters each, and distinct after normalization. The public constructor creates an
 * unarchived product with no aliases. Apply renames the product, recomputes its aliases through
 * AliasManager from the old and new names, and sets Archived. Both the constructor and Apply end
 * by checking that no alias normalizes to the same string as the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Aggregate
{
    public class ChargifyCompass2ProductAggregate : IAggregate
    {
        private string id;
        private string name;
        private IEnumerable<string> aliases;

        private ChargifyCompass2ProductAggregate()
        { }

        [Identifier("ChargifyCompass2Products")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public string Name
        {
            get => name;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Name));
                if (value.Length > 100)
                {
                    throw new ArgumentException($"Invalid name '{value}'. Name cannot be longer that 100 characters.");
                }
                name = value;
            }
        }

        public IEnumerable<string> Aliases
        {
            get => aliases;
            // Null or empty input is stored as null, so callers see null rather than an empty
            // sequence. The stored value is a deferred OrderBy over the given sequence, so it is
            // sorted again each time it is enumerated. Example: ['b', 'a'] reads back as 'a', 'b'.
            private set
            {
                if (value == null || !value.Any())
                {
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
                // Compares the count of distinct normalized aliases with the raw count; any two
                // aliases that normalize to the same string lower the first count and fail the
                // check.
                if (value.Select(a => StringNormalizer.Normalize(a, Common.Models.StringNormalizerLevelEnum.Full)).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException($"Aliases cannot contain duplicates.");
                }
                aliases = value.OrderBy(a => a);
            }
        }

        public bool Archived { get; private set; }

        public ChargifyCompass2ProductAggregate(ChargifyCompass2ProductIdentifier identifier, ChargifyCompass2ProductAddRequest request)
        {
            Id = identifier.Id;

            Archived = false;

            Name = request.Name;
            ValidateNameAndAliases();
        }

        private void ValidateNameAndAliases()
        {
            if (Aliases == null || !Aliases.Any())
            {
                return; // No aliases, nothing to validate
            }
            if (Aliases.Any(a => StringNormalizer.Normalize(a, Common.Models.StringNormalizerLevelEnum.Full) == StringNormalizer.Normalize(Name, Common.Models.StringNormalizerLevelEnum.Full)))
            {
                throw new InvalidOperationException("Name cannot be in the aliases.");
            }
        }

        public void Apply(ChargifyCompass2ProductChangeRequest request)
        {
            RequiredStringValidator.Validate(request.Name, nameof(request.Name));

            // Runs before Name is assigned, because AliasManager receives the current name as the
            // old name alongside the new one.
            Aliases = AliasManager.UpdateAliases(Aliases, request.Name, Name);

            Name = request.Name;

            Archived = request.Archived;

            ValidateNameAndAliases();
        }
    }
}
