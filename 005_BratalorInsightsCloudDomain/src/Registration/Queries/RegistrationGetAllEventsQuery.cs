/*
 * Query for one registration's event history: Id picks the registration, PageParameters the page
 * and OrderReversed the order, and the handler passes all three to the aggregate event reader.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Queries
{
    [Identifier("Events")]
    public class RegistrationGetAllEventsQuery
    {
        #region Constructors

        public RegistrationGetAllEventsQuery()
        {
            OrderReversed = false;
        }

        #endregion

        #region Public Properties

        [Identifier("Registrations")]
        public string Id { get; set; }
         public PageParametersModel PageParameters { get; set; }

        public bool OrderReversed { get; set; }

        #endregion
    }
}
