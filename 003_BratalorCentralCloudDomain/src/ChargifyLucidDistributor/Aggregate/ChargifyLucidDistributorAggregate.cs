/*
 * Holds one distributor record with a required name, optional aliases and an archived flag, and
 * enforces its rules in private setters so every assignment is checked. New records come from the
 * identifier-and-request constructor; later edits go through Apply, which updates the aliases from
 * the old and new names before replacing the name. After either path, the name and aliases are
 * compared in normalized form so the name cannot also appear among the aliases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Aggregate
{
    public class ChargifyLucidDistributorAggregate : IAggregate
    {
        private string id;
        private string name;
        private IEnumerable<string> aliases;

        /// <summary>
        /// Reachable only inside the class; no validation runs here, so the fields stay unset until
        /// assigned.
        /// </summary>
        private ChargifyLucidDistributorAggregate()
        {
        }

        /// <summary>
        /// Gets or sets id.
        /// </summary>
        [ZettaVision.CloudCore.Domain.Identifier("ChargifyLucidDistributors")]
        public string Id
        {
            get
            {
                return this.id;
            }

            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));
                this.id = value;
            }
        }

        /// <summary>
        /// Gets or sets name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Name));

                // Length is checked after the required-string check, so a 101-character name
                // throws here while one of 100 characters is accepted.
                if (value.Length > 100)
                {
                    throw new ArgumentException($"Invalid name '{value}'. Name cannot be longer that 100 characters.");
                }

                this.name = value;
            }
        }

        /// <summary>
        /// Gets or sets aliases.
        /// </summary>
        public IEnumerable<string> Aliases
        {
            get
            {
                return this.aliases;
            }

            private set
            {
                // Null and empty sequences are both stored as null, so readers must treat a null
                // Aliases as having no aliases.
                if (value == null || !value.Any())
                {
                    this.aliases = null;
                    return;
                }

                if (value.Any(string.IsNullOrEmpty))
                {
                    throw new ArgumentException("Aliases cannot contain items that are blank.");
                }

                if (value.Any(a => a.Length > 100))
                {
                    throw new ArgumentException("Aliases cannot contain items longer that 100 characters.");
                }

                // Duplicates are found in normalized form: with three aliases of which two
                // normalize alike, Distinct yields 2, which differs from 3, so the setter throws.
                if (value.Select(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full)).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Aliases cannot contain duplicates.");
                }

                // The stored sequence is ordered with the default string comparer.
                this.aliases = value.OrderBy(a => a);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether archived.
        /// </summary>
        public bool Archived { get; private set; }

        public ChargifyLucidDistributorAggregate(ChargifyLucidDistributorIdentifier identifier, ChargifyLucidDistributorAddRequest request)
        {
            this.Id = identifier.Id;
            this.Archived = false;
            this.Name = request.Name;

            // This constructor never sets Aliases, so for a new record this check returns at once.
            ValidateNameAndAliases();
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

        public void Apply(ChargifyLucidDistributorChangeRequest request)
        {
            RequiredStringValidator.Validate(request.Name, nameof(request.Name));

            // Runs before Name changes, so AliasManager receives the requested name together with
            // the still-current old name.
            this.Aliases = AliasManager.UpdateAliases(this.Aliases, request.Name, this.Name);

            this.Name = request.Name;

            this.Archived = request.Archived;

            // Checks the final name against the final aliases, after both have been replaced.
            ValidateNameAndAliases();
        }
    }
}
