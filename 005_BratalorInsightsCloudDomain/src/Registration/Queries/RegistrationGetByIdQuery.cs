/*
 * Names one registration by Id; the handler also builds one internally from an events query's Id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Registration.Queries
{
    public class RegistrationGetByIdQuery
    {
        #region Constructors

        #endregion

        #region Public Properties

        [Identifier("Registrations")]
        public string Id { get; set; }

        #endregion
    }
}
