/*
 * Identifies a clinic employee by Id, optionally with an ETag, plus the owning ClinicId. No
 * constructor sets ClinicId, so callers assign it through an object initializer.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands
{
    public class ProClinicEmployeeIdentifier : AggregateIdentifier
    {
        public ProClinicEmployeeIdentifier()
        {
        }

        public ProClinicEmployeeIdentifier(string id)
        {
            Id = id;
        }

        public ProClinicEmployeeIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        public string? ClinicId { get; set; }

        /// <summary>
        /// Sealed so that subclasses cannot replace the attributed Id.
        /// </summary>
        [Identifier("ProClinicEmployees")]
        public sealed override string? Id { get; set; }
    }
}
