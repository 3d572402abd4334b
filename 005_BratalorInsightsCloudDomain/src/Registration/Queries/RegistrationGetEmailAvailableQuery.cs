/*
 * Carries the email to check; the handler normalizes and validates it before looking up users.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Registration.Queries
{
    public class RegistrationGetEmailAvailableQuery
    {
        #region Constructors

        #endregion

        #region Public Properties

        [Required]
        public string Email { get; set; }

        #endregion
    }
}
