// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): the clinic create and change requests.
using Bratalor.Pro.WebClient.Domain.Common;
using Bratalor.Pro.WebClient.Domain.Owner;

namespace Bratalor.Pro.WebClient.Domain.Clinic.Commands.Requests;

public class CreateClinicRequest
{
    public string Name { get; set; }
    public string Admin { get; set; }
    public string Owner { get; set; }
}

public class ChangeClinicNameRequest
{
    public string Name { get; set; }
}

public class ChangeClinicOwnerContactInfoRequest
{
    public OwnerContactInfoDto OwnerContactInfo { get; set; }
}

// LastModifiedDate is the clinic's revision the change was made against.
public class ChangeClinicPrimaryLibraryRequest
{
    public DateTimeOffset? LastModifiedDate { get; set; }
    public BlobMetadataDto PrimaryLibrary { get; set; }
}
