/*
 * Query carrying a single [Required] SponsorCode string, with no other properties or logic.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Registration.Queries
{
    public class RegistrationGetSponsorCodeAvailableQuery
    {
        #region Public Properties
        [Required]
        public string SponsorCode { get; set; }

        #endregion
    }
}
