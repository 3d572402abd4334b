/*
 * Identifies one registration for the aggregate framework, optionally with an ETag; the Id
 * override is sealed, so subclasses cannot override it further.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands
{
    public class RegistrationIdentifier : AggregateIdentifier
    {
        #region Constructors

        public RegistrationIdentifier() { }

        public RegistrationIdentifier(string id)
        {
            this.Id = id;
        }

        public RegistrationIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        #endregion

        #region Properties

        [Identifier("Registrations")]
        public override sealed string Id { get; set; }

        #endregion
    }
}
