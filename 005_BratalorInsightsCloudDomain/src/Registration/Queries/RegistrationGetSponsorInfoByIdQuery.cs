/*
 * Query carrying a single [Required] Id string, with no other properties or logic.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Registration.Queries
{
    public class RegistrationGetSponsorInfoByIdQuery
    {
        #region Public Properties

        [Required]
        public string Id { get; set; }

        #endregion
    }
}
