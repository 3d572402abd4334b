/*
 * Holds a client group's state and enforces its rules through property setters, so the constructor
 * and Apply both pass every value through the same checks. The account and group ids can be set
 * only at construction and must be non-empty strings. The name and client ids can be replaced
 * later through Apply. A failing setter throws, so an invalid group is never constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Commands;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Aggregate
{
    public class ClientGroupAggregate : IAggregate
    {
        private string accountId;
        private string id;
        private string name;
        private IEnumerable<string> clientIds;

        /// <summary>
        /// The parameterless constructor is private, so outside code can only build the aggregate
        /// through the validating public constructor.
        /// </summary>
        private ClientGroupAggregate() {}
        public ClientGroupAggregate(ClientGroupIdentifier identifier, ClientGroupCreateRequest request)
        {
            AccountId = identifier.AccountId;
            Id = identifier.Id;
            Name = request.Name;
            ClientIds = request.ClientIds;
        }
        
        [Identifier("Accounts")]
        public string AccountId
        {
            get => accountId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(AccountId));
                accountId = value;
            }
        }
        
        [Identifier("ClientGroups")]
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
            set
            {
                RequiredStringValidator.Validate(value, nameof(Name));

                const int maxLength = 36;
                
                // A name of 36 characters is accepted; one of 37 characters throws.
                if (value.Length > maxLength)
                {
                    throw new InvalidOperationException($"Invalid length {value.Length} characters for {nameof(Name)}. Max length is {maxLength}");
                }

                name = value;
            }
        }

        public IEnumerable<string> ClientIds
        {
            get => clientIds;
            set
            {
                // A null or empty list throws ArgumentNullException, so every group keeps at least
                // one client id.
                if (value == null || !value.Any())
                {
                    throw new ArgumentNullException(nameof(ClientIds));
                }
                
                // Duplicates are found by comparing the total count with the distinct count: [a,
                // b, a] gives 3 against 2 and throws.
                if (value.Count() != value.Distinct().Count())
                {
                    throw new ArgumentException($"{nameof(ClientIds)} must be unique.");
                }
                
                clientIds = value;
            }
        }

        /// <summary>
        /// Name is set before ClientIds, so if the client id check throws, the new name is already
        /// stored on this instance.
        /// </summary>
        public void Apply(ClientGroupChangeRequest request)
        {
            Name = request.Name;
            ClientIds = request.ClientIds;
        }
    }
}
