/*
 * Identifies a registration aggregate by its id, with an optional ETag that the constructors can
 * also set.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands
{
    public class RegistrationIdentifier : AggregateIdentifier
    {
        public RegistrationIdentifier() : base()
        {
        }

        public RegistrationIdentifier(string id) : base()
        {
            Id = id;
        }

        public RegistrationIdentifier(string id, string eTag) : base()
        {
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// The Identifier attribute gives Id the name "Registrations". The sealed modifier stops
        /// subclasses from overriding Id again.
        /// </summary>
        [Identifier("Registrations")]
        public override sealed string Id { get; set; }
    }
}
