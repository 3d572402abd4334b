/*
 * Keeps a named group of products within one account, where each product is a distributor id
 * paired with a product id. Identity, name and products are set through validating private
 * setters, so creation and change run the same checks, and setting the products also rebuilds the
 * distributor list.
 */
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Aggregate
{
    /// <summary>
    /// A named group of distributor products within an account. DistributorIds always lists the
    /// distributors of the group's products.
    /// </summary>
    public class AccountProductGroupAggregate : IAggregate
    {
        private string accountId;
        private string id;
        private string name;
        private IEnumerable<AccountProductGroupProductIdModel> productIds;

        /// <summary>
        /// Properties are set in the order AccountId, Id, Name, ProductIds, so the first invalid
        /// value stops construction with its exception.
        /// </summary>
        public AccountProductGroupAggregate(AccountProductGroupIdentifier identifier, AccountProductGroupCreateRequest request)
        {
            AccountId = identifier.AccountId;
            Id = identifier.Id;
            Name = request.Name;
            ProductIds = request.ProductIds;
        }

        /// <summary>
        /// Creates an instance without running any setter, so no validation happens on this path.
        /// </summary>
        private AccountProductGroupAggregate()
        {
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

        [Identifier("AccountProductGroups")]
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
                // A 36-character name is kept, and a 37-character name throws
                // InvalidOperationException.
                RequiredStringValidator.Validate(value, nameof(Name));
                // Names are capped at 36 characters, as service group names are.
                if (value.Length > 36) throw new InvalidOperationException($"Invalid length {value.Length} characters for {nameof(Name)}. Max length is 36");
                name = value;
            }
        }

        public IEnumerable<string> DistributorIds { get; private set; }

        public IEnumerable<AccountProductGroupProductIdModel> ProductIds
        {
            get => productIds;
            private set
            {
                // A group must hold at least one product, and each product only once.
                if (value == null || !value.Any()) throw new ArgumentNullException(nameof(ProductIds));
                foreach (var productId in value)
                {
                    RequiredStringValidator.Validate(productId?.DistributorId, "ProductIds.DistributorId");
                    RequiredStringValidator.Validate(productId.Id, "ProductIds.Id");
                }

                // [(d1,p1),(d1,p2),(d2,p1)] has three distinct pairs and passes; [(d1,p1),(d1,p1)]
                // gives 1 distinct pair out of 2 and throws ArgumentException.
                if (value.Select(p => (p.DistributorId, p.Id)).Distinct().Count() != value.Count()) throw new ArgumentException($"{nameof(ProductIds)} must be unique");
                // New model objects are made and put into a fresh list, so later changes to the
                // request's list or items do not reach the aggregate.
                productIds = value.Select(p => new AccountProductGroupProductIdModel { DistributorId = p.DistributorId, Id = p.Id }).ToList();
                // Rebuilt on every product change; for the first example above it becomes [d1,
                // d2].
                DistributorIds = productIds.Select(p => p.DistributorId).Distinct().ToList();
            }
        }

        /// <summary>
        /// Name is assigned before ProductIds, so if the product list is rejected, the new name has
        /// already been set on this instance.
        /// </summary>
        public void Apply(AccountProductGroupChangeRequest request)
        {
            Name = request.Name;
            ProductIds = request.ProductIds;
        }
    }
}
