// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): a clinic.
using Bratalor.Pro.WebClient.Domain.Common;

namespace Bratalor.Pro.WebClient.Domain.Clinic.Models;

public class ClinicResponse
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Admin { get; set; }
    public BlobMetadataDto PrimaryLibrary { get; set; }
    public EntityActivityDto EntityActivity { get; set; }
}
