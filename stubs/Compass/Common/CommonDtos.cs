// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): the shared parts of its records.
namespace Bratalor.Compass.WebClient.Domain.Common;

public class EntityActivityDto
{
    public string CreatedBy { get; set; }
    public DateTimeOffset? CreatedDate { get; set; }
    public string LastModifiedBy { get; set; }
    public DateTimeOffset? LastModifiedDate { get; set; }
}

public class ContactInfoDto
{
    public string Email { get; set; }
    public string Phone1 { get; set; }
}

public class PersonNameDto
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
}

public class PersonInfoDto
{
    public PersonNameDto Name { get; set; }
    public PersonInfoDtoGender? Gender { get; set; }
    public DateTimeOffset? DateOfBirth { get; set; }
}

public enum PersonInfoDtoGender
{
    Female,
    Male,
    Other,
}
