/*
 * Carries a user's given name, family name and phone number as a request implementing
 * IUserRequest.
 */
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
namespace Bratalor.Central.Cloud.Domain.User.Commands.Request;

public class UserChangeContactInfoRequest : IUserRequest
{
    public string GivenName { get; set; }
    public string FamilyName { get; set; }
    public string Phone { get; set; }
}
