/*
 * Declares an IUserRequest type with no members, so it holds no data.
 */
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.User.Commands.Request;

public class UserUpdateRolesRequest : IUserRequest
{
}
