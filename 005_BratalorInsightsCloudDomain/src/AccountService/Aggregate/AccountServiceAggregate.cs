/*
 * Aggregate that links a service record to an account through two required identifiers. The public
 * constructor copies both ids from the identifier, setting AccountId first and then Id, and each
 * private setter runs the required-string validator before storing the value. So when the
 * identifier's AccountId fails validation, that error is raised before Id is checked. The
 * parameterless constructor is private and leaves both fields unset.
 */
namespace Bratalor.Insights.Cloud.Domain.AccountService.Aggregate
{
    using Commands;
    using Commands.Requests;

    public class AccountServiceAggregate : ZettaVision.CloudCore.Domain.IAggregate
    {
        private string accountId;
        private string id;
        
        private AccountServiceAggregate()
        {
        }

        /// <summary>
        /// Creates a new instance of the aggregate.
        /// </summary>
        public AccountServiceAggregate(
            AccountServiceIdentifier identifier,
            AccountServiceCreateRequest request)
        {
            AccountId = identifier.AccountId;
            Id = identifier.Id;
        }


        [ZettaVision.CloudCore.Domain.Identifier("Accounts")]
        public string AccountId
        {
            get => accountId;
            private set
            {
                ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(value, nameof(AccountId));
                accountId = value;
            }
        }
        
        [ZettaVision.CloudCore.Domain.Identifier("AccountServices")]
        public string Id
        {
            get => id; 
            private set
            {
                ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }
    }
}
