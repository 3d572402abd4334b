using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Storage.Commands.Requests.Shared;
using ZettaVision.CloudCore.Domain.User.Commands.Shared;
using Bratalor.Central.Cloud.Domain.User.Models;
using Bratalor.Central.Cloud.Shared.Validation;

namespace Bratalor.Central.Cloud.Domain.User.Commands.Request;

/// <summary>
///     Extended Request to add a new model of User
/// </summary>
public partial class UserCreateExtendedRequest
{
    /// <summary>
    ///     The password for the user
    /// </summary>
    [Required]
    [ValidateComplexPassword]
    [DataType(DataType.Password)]
    [MinLength(8)]
    [MaxLength(64)]
    public string Password { get; init; }

    /// <summary>
    ///     The email of the user
    /// </summary>
    [Required]
    [ValidateEmailAddress]
    [EmailAddress]
    [MaxLength(64)]
    public string Email { get; init; }

    /// <summary>
    ///     The roles for the user role
    /// </summary>
    public IEnumerable<CentralUserRoleEnum>? Roles { get; init; }

    /// <summary>
    ///     The PIN for the user
    /// </summary>
    [Required]
    public int Pin { get; init; }

    /// <summary>
    ///     The first name of the user
    /// </summary>
    [MaxLength(35)]
    public string? FirstName { get; init; }

    /// <summary>
    ///     The middle initial of the user.
    /// </summary>
    [MaxLength(3)]
    public string? MiddleInitial { get; init; }

    /// <summary>
    ///     The last name of the user.
    /// </summary>
    [MaxLength(35)]
    public string? LastName { get; init; }

    /// <summary>
    ///     The first line of the address of the user.
    /// </summary>
    [MaxLength(120)]
    public string? AddressLine1 { get; init; }

    /// <summary>
    ///     The second line of the address of the user.
    /// </summary>
    [MaxLength(120)]
    public string? AddressLine2 { get; init; }

    /// <summary>
    ///     The city of the address of the user.
    /// </summary>
    [MaxLength(35)]
    public string? City { get; init; }

    /// <summary>
    ///     The state of the address of the user.
    /// </summary>
    [MaxLength(35)]
    public string? State { get; init; }

    /// <summary>
    ///     The zip of the address of the user.
    /// </summary>
    [MaxLength(35)]
    public string? Zip { get; init; }

    /// <summary>
    ///     The country of the address of the user.
    /// </summary>
    [MaxLength(35)]
    public string? Country { get; init; }

    /// <summary>
    ///     The phone of the user
    /// </summary>
    [Phone]
    [MaxLength(20)]
    public string? Phone { get; init; }

    /// <summary>
    ///     The file Stream model that represents the request with all the info of the file needs to be uploaded to AWS
    /// </summary>
    [ValidateFileToUploadModel(EnumFileSizeAndExtensionValidationMode.AllowImageWithSpecificResolution,
        EnumFileSizeAndExtensionValidationMode.AllowImage)]
    public UploadedFileModel? Avatar { get; init; }
}
