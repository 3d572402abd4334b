/*
 * Identifies a compass license by account id and license id, with an ETag accepted by the third
 * constructor; the Identifier attribute on Id carries the "CompassLicenses" value.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CompassLicense.Commands
{
    public class CompassLicenseIdentifier : AggregateIdentifier
    {
        public CompassLicenseIdentifier()
        {
        }

        public CompassLicenseIdentifier(
            string accountId,
            string id
            )
        {
            AccountId = accountId;
            Id = id;
        }

        public CompassLicenseIdentifier(
            string accountId,
            string id,
            string eTag
            )
        {
            AccountId = accountId;
            Id = id;
            ETag = eTag;
        }

        public string AccountId { get; set; }

        [Identifier("CompassLicenses")]
        public sealed override string Id { get; set; }
    }
}
