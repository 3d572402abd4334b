using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Queries
{
    /// <summary>
    /// The account service get by identifier query.
    /// </summary>
    public class AccountServiceGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the account identifier.
        /// </summary>
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        [Identifier("AccountServices")]
        public string Id { get; set; }
    }
}
