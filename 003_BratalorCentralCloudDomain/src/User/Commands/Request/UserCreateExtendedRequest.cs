/*
 * Bundles a user-creation request with contact details, so that a single IUserRequest carries both
 * parts together.
 */
using ZettaVision.CloudCore.Domain.User.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.User.Commands.Request;

public partial class UserCreateExtendedRequest : IUserRequest
{
    public UserCreateRequest Request { get; set; }
    public UserChangeContactInfoRequest ContactInfo { get; set; }
}
