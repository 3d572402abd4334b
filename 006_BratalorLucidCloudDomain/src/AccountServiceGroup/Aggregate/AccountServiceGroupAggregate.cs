using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Aggregate
{
    /// <summary>
    /// Represent the aggregate for AccountServiceGroup
    /// </summary>
    public class AccountServiceGroupAggregate : IAggregate
    {
        #region Private Variables

        private string accountId;
        private IEnumerable<string> distributorIds;
        private string id;
        private string name;
        private IEnumerable<string> serviceIds;

        #endregion

        #region Construction

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="identifier"></param> <param name="request"></param>
        public AccountServiceGroupAggregate(AccountServiceGroupIdentifier identifier, AccountServiceGroupCreateRequest request)
        {
            // Every property setter validates, so a group that fails any rule is never constructed
            // and the exception comes from the first failing property in this order.
            AccountId = identifier.AccountId;
            Id = identifier.Id;
            Name = request.Name;
            ServiceIds = request.ServiceIds;
        }

        /// <summary>
        /// Parameterless constructor skips all validation; setters are the only guard for instances
        /// built through it.
        /// </summary>
        private AccountServiceGroupAggregate()
        {
        }

        #endregion

        #region Public Variables

        /// <summary>
        /// The account id that the AccountServiceGroup belongs to
        /// </summary>
        [Identifier("Accounts")]
        public string AccountId
        {
            get => accountId;
            private set
            {
                ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(value, nameof(AccountId));
                accountId = value;
            }
        }

        /// <summary>
        /// The distributor ids that the AccountServiceGroup belongs to
        /// </summary>
        public IEnumerable<string> DistributorIds
        {
            get => distributorIds;
            private set
            {
                // Null and empty both normalise to null, so readers see null rather than an empty
                // sequence when there are no distributors.
                if (value == null || !value.Any()) { distributorIds = null; return; }
                // Duplicates are rejected by comparing the full count with the distinct count,
                // e.g. ["a","b","a"] gives 3 against 2 and throws.
                if (value.Count() != value.Distinct().Count()) { throw new ArgumentException($"DistributorIds must be unique"); }                    
                distributorIds = value;
            }
        }

        /// <summary>
        /// The id of the AccountServiceGroup
        /// </summary>
        [Identifier("AccountServiceGroups")]
        public string Id
        {
            get => id;
            private set
            {
                ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the AccountServiceGroup
        /// </summary>
        public string Name
        {
            get => name;
            set
            {
                ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(value, nameof(Name));
                // Names are capped at 36 characters; 36 passes and 37 throws
                // InvalidOperationException, unlike the ArgumentException raised for ids.
                if (value.Length > 36) throw new InvalidOperationException($"Invalid length {value.Length} characters for {nameof(Name)}. Max length is 36");
                name = value;
            }
        }

        /// <summary>
        ///     The service ids assigned to the Account Service Group
        /// </summary>
        public IEnumerable<string> ServiceIds
        {
            get => serviceIds;
            private set
            {
                // A group must hold at least one service, so null and empty both throw rather than
                // clearing the list.
                if (value == null || !value.Any()) { throw new ArgumentNullException(nameof(ServiceIds)); }                  
                // The sequence is enumerated several times here and kept by reference, so a lazily
                // built or later mutated source can yield different values afterwards.
                if (value.Count() != value.Distinct().Count()) { throw new ArgumentException($"{nameof(ServiceIds)} must be unique"); }
                serviceIds = value;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Applies all the changes from the request to the aggregate
        /// </summary>
        /// <param name="request"></param>
        public void Apply(AccountServiceGroupChangeRequest request)
        {
            // Name is set first, so an invalid name throws before ServiceIds is touched; a valid
            // name with invalid service ids leaves the new name applied.
            Name = request.Name; ServiceIds = request.ServiceIds;
        }

        #endregion
    }
}
