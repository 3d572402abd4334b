/*
 * Holds one inventory product: the account it belongs to, its own Id, and the distributor and
 * distributor product it refers to. Every setter passes the value to RequiredStringValidator
 * before storing it. The public constructor therefore checks all four values in turn, account id
 * first.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Aggregate
{
    public class InventoryProductAggregate : IAggregate
    {
        private string accountId;
        private string id;
        private string distributorId;
        private string distributorProductId;

        /// <summary>
        /// The two-argument constructor below is the only public way to build an instance.
        /// </summary>
        private InventoryProductAggregate() { }

        [Identifier("Accounts")]
        public string AccountId
        {
            get => this.accountId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(AccountId));
                this.accountId = value;
            }
        }

        [Identifier("InventoryProducts")]
        public string Id
        {
            get => this.id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                this.id = value;
            }
        }

        /// <summary>
        /// Unlike AccountId and Id this can be set publicly, but the same check runs on every
        /// assignment.
        /// </summary>
        public string DistributorId
        {
            get => this.distributorId;
            set
            {
                RequiredStringValidator.Validate(value, nameof(DistributorId));
                this.distributorId = value;
            }
        }

        public string DistributorProductId
        {
            get => this.distributorProductId;
            set
            {
                RequiredStringValidator.Validate(value, nameof(DistributorProductId));
                this.distributorProductId = value;
            }
        }

        /// <summary>
        /// Identity comes from the identifier and the distributor pair from the request. Both
        /// handler paths set the identifier's Id to DistributorId.DistributorProductId before
        /// calling this.
        /// </summary>
        public InventoryProductAggregate(InventoryProductIdentifier identifier, InventoryProductCreateRequest request)
        {
            this.AccountId = identifier.AccountId;
            this.Id = identifier.Id;
            this.DistributorId = request.DistributorId;
            this.DistributorProductId = request.DistributorProductId;
        }
    }
}
