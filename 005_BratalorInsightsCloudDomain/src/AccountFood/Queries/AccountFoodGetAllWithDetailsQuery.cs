namespace Bratalor.Insights.Cloud.Domain.AccountFood.Queries
{
    /// <summary>
    /// Defines the <see cref="AccountFoodGetAllWithDetailsQuery" />.
    /// </summary>
    public class AccountFoodGetAllWithDetailsQuery
    {
        /// <summary>
        /// Gets or sets the <see cref="AccountFoodGetAllQuery"/>.
        /// </summary>
        public AccountFoodGetAllQuery Query { get; set; }

        /// <summary>
        /// Gets or sets the Language.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets Archived.
        /// </summary>
        public bool? Archived { get; set; }
    }
}
