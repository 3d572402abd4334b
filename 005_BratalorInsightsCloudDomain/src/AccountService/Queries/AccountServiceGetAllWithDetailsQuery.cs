namespace Bratalor.Insights.Cloud.Domain.AccountService.Queries
{
    /// <summary>
    /// The account service get all with details query.
    /// </summary>
    public class AccountServiceGetAllWithDetailsQuery
    {
        /// <summary>
        /// Gets or sets the query.
        /// </summary>
        public AccountServiceGetAllQuery Query { get; set; }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the archived.
        /// </summary>
        public bool? Archived { get; set; }
    }
}
