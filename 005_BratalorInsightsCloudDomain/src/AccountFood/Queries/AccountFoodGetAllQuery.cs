namespace Bratalor.Insights.Cloud.Domain.AccountFood.Queries
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Models;

    /// <summary>
    /// Defines the <see cref="AccountFoodGetAllQuery" />.
    /// </summary>
    [Identifier("AccountFoods")]
    public class AccountFoodGetAllQuery
    {
        /// <summary>
        /// Defines the Constructor.
        /// </summary>
        public AccountFoodGetAllQuery()
        {
            // Queries are paged by default; callers must set Paged to false to get every record,
            // in which case PageParameters may be left null.
            this.Paged = true;
        }

        /// <summary>
        /// Gets or sets the account id.
        /// </summary>
        [Required]
        public string AccountId { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="PageParameters"/>.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="IEnumerable{String}"/>.
        /// </summary>
        public IEnumerable<string> Ids { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Paged.
        /// </summary>
        public bool Paged { get; set; }
    }
}
