/*
 * Declares a request type with no members, so it carries no data beyond implementing IUserRequest.
 */
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.User.Commands.Request;

public class UserRemovePictureFromUserRequest : IUserRequest
{
}
