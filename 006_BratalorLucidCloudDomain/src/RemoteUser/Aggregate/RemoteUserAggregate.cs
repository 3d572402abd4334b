/*
 * Domain aggregate for a remote user: an id, one or more linked accounts with distinct ids, the
 * primary account id and a settings entity. Property setters hold the invariants, so a bad value
 * throws before the backing field changes. The Apply methods change the loaded aggregate in place;
 * storing it is up to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Aggregate.Entities;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Aggregate
{
    public class RemoteUserAggregate : IAggregate
    {
        private string? id;
        private IEnumerable<RemoteUserAccountEntity>? accounts;
        private string? primaryAccountId;

        private RemoteUserSettingsEntity? settings;

        /// <summary>
        /// Used without arguments, only Settings is filled; id, accounts and primary account stay
        /// null.
        /// </summary>
        private RemoteUserAggregate()
        {
            this.Settings = new RemoteUserSettingsEntity("en");
        }

        public RemoteUserAggregate(RemoteUserIdentifier identifier, RemoteUserAddRequest request)
        {
            this.Id = identifier.Id;
            // Starts with exactly one account built from the request, which also becomes the
            // primary account.
            this.Accounts = new List<RemoteUserAccountEntity>() { new RemoteUserAccountEntity(request.AccountId!, request.ClientId!), };
            this.PrimaryAccountId = request.AccountId;
            this.Settings = new RemoteUserSettingsEntity("en");
        }

        [Identifier("RemoteUsers")]
        public string? Id
        {
            get
            {
                return this.id;
            }

            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));
                this.id = value!;
            }
        }
        public string? PrimaryAccountId
        {
            get
            {
                return this.primaryAccountId;
            }

            set
            {
                RequiredStringValidator.Validate(value, nameof(this.PrimaryAccountId));
                this.primaryAccountId = value!;
            }
        }

        public IEnumerable<RemoteUserAccountEntity>? Accounts
        {
            get
            {
                return this.accounts;
            }

            set
            {
                // Null or empty sequences throw, so assignment can never leave the account list
                // empty.
                if (value == null || !value.Any())
                {
                    throw new ArgumentException("Accounts cannot be empty.");
                }

                // Duplicates are found by Id alone; e.g. two entities with Id "a" give 1 distinct
                // against a count of 2 and throw.
                if (value.Select(c => c.Id).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Account Ids must be unique.");
                }

                this.accounts = value;
            }
        }

        public RemoteUserSettingsEntity Settings
        {
            get
            {
                return this.settings!;
            }

            private set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(this.Settings));
                }

                this.settings = value;
            }
        }

        public void Apply(RemoteUserAddAccountAsPrimaryRequest request)
        {
            // Works on a copy so the Accounts setter re-runs its checks on the finished list. An
            // existing entry for the same account is dropped and re-added at the end with the
            // request's client id and a new LinkedDate; e.g. accounts [a, b] and a request for a
            // give [b, a] with a as primary.
            var list = new List<RemoteUserAccountEntity>(this.Accounts!);
            var currentAccount = this.Accounts!.SingleOrDefault(a => a.Id == request.AccountId);
            if (currentAccount != null)
            {
                list.Remove(currentAccount);
            }

            list.Add(new RemoteUserAccountEntity(request.AccountId!, request.ClientId!));

            this.Accounts = list;
            // Primary is set after Accounts, so a rejected account list leaves the primary id
            // unchanged.
            this.PrimaryAccountId = request.AccountId;
        }

        public void Apply(RemoteUserChangeLanguageIdRequest request)
        {
            this.Settings.Apply(request);
        }
    }
}
