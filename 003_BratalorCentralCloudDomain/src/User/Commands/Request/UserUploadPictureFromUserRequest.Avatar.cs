using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Storage.Commands.Requests.Shared;
using ZettaVision.CloudCore.Domain.User.Commands.Shared;
using Bratalor.Central.Cloud.Shared.Validation;

namespace Bratalor.Central.Cloud.Domain.User.Commands.Request;

/// <summary>
///     Request to upload a Picture from the User
/// </summary>
public partial class UserUploadPictureFromUserRequest
{
    /// <summary>
    ///     The file Stream model that represents the request with all the info of the file needs to be uploaded to AWS
    /// </summary>
    [Required]
    [ValidateFileToUploadModel(EnumFileSizeAndExtensionValidationMode.AllowImageWithSpecificResolution,
        EnumFileSizeAndExtensionValidationMode.AllowImage)]
    public UploadedFileModel Avatar { get; init; }
}
