/*
 * Combines the shared ZettaVision user queries, commands and models with Central ones. Queries
 * fetch a user by id or email, a page of users, or the list of Central user roles. Commands create
 * a user or a token, update roles, change password, email or PIN, log in, and upload or remove a
 * picture. Return types differ by command, and the request type inside UserCommand selects the
 * overload.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.User.Commands.Request;
using Bratalor.Central.Cloud.Domain.User.Models;
using Bratalor.Central.Cloud.Domain.User.Queries;
using Bratalor.Central.WebClient.Domain.User.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;

namespace Bratalor.Central.WebClient.Domain.User
{
    /// <summary>
    /// What UserWebClient answers over HTTP.
    /// </summary>
    public interface IUserWebClient
    {
        Task<UserModel> HandleAsync(UserGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<UserModel>> HandleAsync(UserGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Roles come back as CentralUserRoleEnum values rather than as models.
        /// </summary>
        Task<IEnumerable<CentralUserRoleEnum>> HandleAsync(UserGetAllUserRolesQuery query, CancellationToken cancellationToken = default);

        Task<UserModel> HandleAsync(UserGetByEmailQuery query, CancellationToken cancellationToken = default);

        Task<UserModel> HandleAsync(UserCommand<UserCreateRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Token creation answers with a bare string, not a model.
        /// </summary>
        Task<string> HandleAsync(UserCommand<UserCreateTokenRequest> command, CancellationToken cancellationToken = default);

        Task<UserModel> HandleAsync(UserCommand<UserUpdateRolesRequest> command, CancellationToken cancellationToken = default);

        Task<UserModel> HandleAsync(UserCommand<UserChangePasswordRequest> command, CancellationToken cancellationToken = default);

        Task<UserModel> HandleAsync(UserCommand<UserChangeEmailRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Login returns UserLoginResponseModel instead of a UserModel.
        /// </summary>
        Task<UserLoginResponseModel> HandleAsync(UserCommand<UserLoginRequest> command, CancellationToken cancellationToken = default);

        Task<UserModel> HandleAsync(UserCommand<UserChangePinRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Picture upload and removal each return the UserModel, like the other profile changes.
        /// </summary>
        Task<UserModel> HandleAsync(UserCommand<UserUploadPictureFromUserRequest> command, CancellationToken cancellationToken = default);

        Task<UserModel> HandleAsync(UserCommand<UserRemovePictureFromUserRequest> command, CancellationToken cancellationToken = default);
    }
}
