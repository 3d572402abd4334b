/*
 * Wraps a RegistrationGetAllEventsQuery; the handler runs that inner query first and then adds
 * details to its events.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Registration.Queries
{
    public class RegistrationGetAllEventsWithDetailsQuery
    {
        #region Constructors

        #endregion

        #region Public Properties
        [Required]
        public RegistrationGetAllEventsQuery Query { get; set; }

        #endregion
    }
}
