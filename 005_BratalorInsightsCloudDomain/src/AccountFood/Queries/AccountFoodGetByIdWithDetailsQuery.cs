namespace Bratalor.Insights.Cloud.Domain.AccountFood.Queries
{
    using System.ComponentModel.DataAnnotations;
    using ZettaVision.CloudCore.Domain;

    /// <summary>
    /// Defines the <see cref="AccountFoodGetByIdWithDetailsQuery" />.
    /// </summary>
    public class AccountFoodGetByIdWithDetailsQuery
    {
        /// <summary>
        /// Gets or sets the account id.
        /// </summary>
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="string"/>.
        /// </summary>
        [Identifier("AccountFoods")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the Language.
        /// </summary>
        public string Language { get; set; }
    }
}
