using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Models;
using Bratalor.Central.Cloud.Domain.User.Commands.Request;
using Bratalor.Central.Cloud.Domain.User.Models;

namespace Bratalor.Central.Cloud.Domain.User.Commands;

/// <summary>
///     The interface that represents all the commands that could be executed for User
/// </summary>
public interface IUserCommandHandler
{
    /// <summary>
    ///     Create and Manage a model inside the User domain using UserCreateTokenRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of String</returns>
    Task<string> HandleAsync(UserCommand<UserCreateTokenRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the User domain using UserUpdateRolesRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of UserModel</returns>
    Task<UserModel> HandleAsync(UserCommand<UserUpdateRolesRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the User domain using UserChangePasswordRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of UserModel</returns>
    Task<UserModel> HandleAsync(UserCommand<UserChangePasswordRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the User domain using UserChangeEmailRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of UserModel</returns>
    Task<UserModel> HandleAsync(UserCommand<UserChangeEmailRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the User domain using UserCreateRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of UserModel</returns>
    Task<UserModel> HandleAsync(UserCommand<UserCreateRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the User domain using UserCreateExtendedRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of UserModel</returns>
    Task<UserModel> HandleAsync(UserCommand<UserCreateExtendedRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the User domain using UserLoginRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of UserLoginResponseModel</returns>
    Task<UserLoginResponseModel> HandleAsync(UserCommand<UserLoginRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the User domain using UserChangePinRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of UserModel</returns>
    Task<UserModel> HandleAsync(UserCommand<UserChangePinRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the User domain using UserChangeContactInfoRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of UserModel</returns>
    Task<UserModel> HandleAsync(UserCommand<UserChangeContactInfoRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the User domain using UserUploadPictureFromUserRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of UserModel</returns>
    Task<UserModel> HandleAsync(UserCommand<UserUploadPictureFromUserRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the User domain using UserRemovePictureFromUserRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of UserModel</returns>
    Task<UserModel> HandleAsync(UserCommand<UserRemovePictureFromUserRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create and Manage a model inside the User domain using UserChangeNameRequest
    /// </summary>
    /// <param name="command">The command that represents the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of UserModel</returns>
    Task<UserModel> HandleAsync(UserCommand<UserChangeNameRequest> command,
        CancellationToken cancellationToken = default);
}
