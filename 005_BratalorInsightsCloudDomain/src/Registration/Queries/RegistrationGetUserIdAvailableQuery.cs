/*
 * Carries the user id to check; the handler validates it, then searches accounts and pending
 * registrations.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Registration.Queries
{
    public class RegistrationGetUserIdAvailableQuery
    {
        #region Public Properties
        [Required]
        public string UserId { get; set; }

        #endregion
    }
}
