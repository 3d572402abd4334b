/*
 * Request type with no members of its own that implements IUserRequest.
 */
using ZettaVision.CloudCore.Domain.User.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.User.Commands.Request
{
    public class UserUpdateRolesRequest : IUserRequest
    {

    }
}
