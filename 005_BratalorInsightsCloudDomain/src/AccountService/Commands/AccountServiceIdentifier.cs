using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Commands
{
    /// <summary>
    /// Identifier for <see cref="AccountServiceCommand{T}"/>.
    /// </summary>
    public class AccountServiceIdentifier : AggregateIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountServiceIdentifier"/> class.
        /// </summary>
        public AccountServiceIdentifier()
        { }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountServiceIdentifier"/> class.
        /// </summary>
        /// <param name="accountId">A generated Id for an (ignored because of virtual folder) account.</param>
        /// <param name="id">A generated Id for this aggregate.</param>
        public AccountServiceIdentifier(string accountId, string id)
        {
            AccountId = accountId;
            Id = id;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountServiceIdentifier"/> class including the ETag.
        /// </summary>
        /// <param name="accountId">A generated Id for an (ignored because of virtual folder) account.</param>
        /// <param name="id">A generated Id for this aggregate.</param>
        /// <param name="eTag">The entity tag.</param>
        public AccountServiceIdentifier(string accountId, string id, string eTag)
        {
            AccountId = accountId;
            Id = id;
            ETag = eTag;
        }

#pragma warning disable 1591
        /// <summary>
        /// Maps AccountId to the Accounts level of the aggregate identifier.
        /// </summary>
        [Identifier("Accounts")]
        public string AccountId { get; set; }
        
        /// <summary>
        /// Sealed so subclasses cannot change how the AccountServices id is mapped.
        /// </summary>
        [Identifier("AccountServices")]
        public sealed override string Id { get; set; }
#pragma warning restore 1591
    }
}
