/*
 * Records one account link for a remote user: the account Id, its client Id, and the UTC time the
 * link was made.
 */
using System;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Aggregate.Entities
{
    public class RemoteUserAccountEntity
    {
        private string? clientId;
        private string? id;

        /// <summary>
        /// The parameterless constructor leaves both ids null and LinkedDate at its default,
        /// skipping the checks the public constructor runs through the setters.
        /// </summary>
        private RemoteUserAccountEntity()
        {
        }

        public RemoteUserAccountEntity(string id, string clientId)
        {
            this.Id = id;
            this.ClientId = clientId;

            // LinkedDate is stamped at construction, so building a fresh entity for an account
            // that was already linked resets its date.
            this.LinkedDate = DateTime.UtcNow;
        }

        public DateTime LinkedDate { get; private set; }

        public string? Id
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

        public string? ClientId
        {
            get
            {
                return this.clientId;
            }

            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.ClientId));
                this.clientId = value;
            }
        }
    }
}
