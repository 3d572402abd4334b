/*
 * Models an administrator as an aggregate with an identifier, roles, a linked user ID, a name and
 * an archived flag. These are set at construction and later changed only through Apply. All
 * property setters are private. The UserId and Name setters check their input, so both the
 * constructor and Apply pass through those checks.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Lucid.Cloud.Domain.Administrator.Commands;
using Bratalor.Lucid.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Aggregate.ValueObjects;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Aggregate
{
    public class AdministratorAggregate : IAggregate
    {
        private string userId;
        private PersonNameValueObject name;

        // Factory methods

        private AdministratorAggregate()
        { }

        /// <summary>
        /// The ID comes from the identifier, which the command handler fills in before
        /// construction. Archived always starts false.
        /// </summary>
        public AdministratorAggregate(AdministratorIdentifier identifier, AdministratorCreateForAggregateRequest request)
        {
            Id = identifier.Id;
            Roles = request.Roles;
            UserId = request.UserId;
            Name = new PersonNameValueObject(request.Name);
            Archived = false;
        }

        // Read methods

        [Identifier("Administrators")]
        public string Id { get; private set; }
        public IEnumerable<AdministratorRoleEnum> Roles { get; private set; }

        public string UserId
        {
            get => userId; 
            private set
            {
                value.Validate(nameof(UserId));
                userId = value;
            }
        }

        public PersonNameValueObject Name
        {
            get => name;
            private set
            {
                // Guards both construction and Apply, since each of them assigns Name through this
                // setter.
                if (value == null) throw new ArgumentNullException(nameof(Name));
                name = value;
            }
        }

        public bool Archived { get; private set; }

        // Write methods

        public void Apply(AdministratorChangeRequest request)
        {
            // UserId is never reassigned here, so an administrator stays linked to the same user.
            // Roles and the archived flag are replaced wholesale, so null roles in the request
            // become null roles.
            Roles = request.Roles;
            Name = new PersonNameValueObject(request.Name);
            Archived = request.Archived;
        }
    }
}
