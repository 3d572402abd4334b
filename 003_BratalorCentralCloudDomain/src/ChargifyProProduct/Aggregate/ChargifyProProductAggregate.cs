/*
 * Holds the state of a Chargify Pro product and enforces its rules through private setters. The id
 * and handle are required, and the handle and each alias are at most 100 characters. Aliases must
 * be non-blank and unique after normalization, and the handle may not equal any alias. The
 * constructor creates an unarchived product with no aliases. Apply changes the handle, updates the
 * aliases through AliasManager from the old and new handles, sets the archived flag and then
 * rechecks the handle against the aliases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Aggregate
{
    public class ChargifyProProductAggregate : IAggregate
    {
        private string id;
        private string handle;
        private IEnumerable<string> handleAliases;


        private ChargifyProProductAggregate() { }

        [Identifier("ChargifyProProducts")]
        public string Id { get => this.id; private set { RequiredStringValidator.Validate(value, nameof(Id)); this.id = value; } }
        public string Handle
        {
            get => this.handle;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Handle));

                // A 101-character handle throws ArgumentException; exactly 100 characters is
                // accepted.
                if (value.Length > 100)
                {
                    throw new ArgumentException($"Invalid handle '{value}'. Handle cannot be longer that 100 characters.");
                }

                this.handle = value;
            }
        }

        public IEnumerable<string> HandleAliases
        {
            get => this.handleAliases;
            private set
            {
                // A null or empty list is stored as null, so readers see null rather than an empty
                // sequence.
                if (value == null || !value.Any())
                {
                    this.handleAliases = null;
                    return;
                }

                if (value.Any(string.IsNullOrEmpty))
                {
                    throw new ArgumentException($"Handle Aliases cannot contain items that are blank.");
                }

                if (value.Any(a => a.Length > 100))
                {
                    throw new ArgumentException($"Handle Aliases cannot contain items longer that 100 characters.");
                }

                // Duplicates are compared in normalized form, so two aliases that differ only in
                // what Full normalization removes count as the same.
                if (value.Select(a => a.Normalize(StringNormalizerLevelEnum.Full)).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Handle Aliases cannot contain duplicates.");
                }

                // Aliases are stored sorted with the default string comparer.
                this.handleAliases = value.OrderBy(a => a);
            }
        }

        public bool Archived { get; private set; }

        public ChargifyProProductAggregate(ChargifyProProductIdentifier identifier, ChargifyProProductAddRequest request)
        {
            Id = identifier.Id;
            Archived = false;
            Handle = request.Handle;

            ValidateHandleAndAliases();
        }

        public void Apply(ChargifyProProductChangeRequest request)
        {
            // The new handle is checked before anything is assigned, so a blank handle fails with
            // the aggregate left unchanged.
            RequiredStringValidator.Validate(request.Handle, nameof(request.Handle));

            // Aliases must be updated before Handle is reassigned, because the current Handle is
            // read here as the old value passed to AliasManager.
            HandleAliases = AliasManager.UpdateAliases(HandleAliases, request.Handle, Handle);
            Handle = request.Handle;
            Archived = request.Archived;

            // The handle and the aliases are set separately, so the check that compares them can
            // only run after both are in place.
            ValidateHandleAndAliases();
        }

        private void ValidateHandleAndAliases()
        {
            if (HandleAliases == null || !HandleAliases.Any())
            {
                return;
            }

            // Both sides are normalized, matching the duplicate rule in the alias setter.
            if (HandleAliases.Any(a => a.Normalize(StringNormalizerLevelEnum.Full) == Handle.Normalize(StringNormalizerLevelEnum.Full)))
            {
                throw new InvalidOperationException($"Handle cannot be in the aliases.");
            }
        }
    }
}
