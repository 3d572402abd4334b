/*
 * Wraps one uploaded file, held as a FileStreamModel, in a request that implements IUserRequest.
 */
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.User.Commands.Request;

public partial class UserUploadPictureFromUserRequest : IUserRequest
{
    public FileStreamModel File { get; set; }
}
