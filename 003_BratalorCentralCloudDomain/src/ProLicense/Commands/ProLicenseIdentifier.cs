/*
 * Addresses one license by ClinicId and Id, with an overload that also carries an ETag.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ProLicense.Commands;

#nullable disable
public class ProLicenseIdentifier : AggregateIdentifier
{
    public ProLicenseIdentifier()
    {
    }

    public ProLicenseIdentifier(string clinicId, string id)
    {
        ClinicId = clinicId;
        Id = id;
    }

    public ProLicenseIdentifier(string clinicId, string id, string eTag)
    {
        ClinicId = clinicId;
        Id = id;
        // ETag is not declared here and comes from the base class; this is the only overload that
        // sets it.
        ETag = eTag;
    }

    public string ClinicId { get; set; }

    [Identifier("ProLicenses")]
    public override sealed string Id { get; set; }
}
