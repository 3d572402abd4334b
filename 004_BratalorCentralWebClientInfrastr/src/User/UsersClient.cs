/*
 * Wraps the central host's User routes. Each method pairs a fixed route with a request body and
 * hands both to the base class's PostAsync, which returns a typed SwaggerResponse. Reads post a
 * plain anonymous object, and GetAllUserRolesAsync posts an empty one. Changes go through the
 * base's Command helper, with the user's id in the first slot and the request in the second.
 * Create and login put null in the id slot. Every call uses POST and passes its cancellation token
 * straight on.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.User.Commands.Request;
using Bratalor.Central.Cloud.Domain.User.Models;
using Bratalor.Central.Cloud.Domain.User.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;

namespace Bratalor.Central.WebClient.Infrastructure.User
{
    /// <summary>
    /// The HTTP calls of UserWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class UsersClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient is handed to the base class unchanged.
        /// </summary>
        public UsersClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        public Task<SwaggerResponse<UserModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<UserModel>("central/User/UserGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// ids is passed through the base's Split before sending, while email goes as given. The
        /// paging values sit under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<UserModel>>> GetAllAsync(string ids, string email, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<UserModel>>("central/User/UserGetAllQuery", new { Ids = Split(ids), Email = email, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The body is an empty object rather than null. The result is a sequence of
        /// CentralUserRoleEnum values, not user models.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<CentralUserRoleEnum>>> GetAllUserRolesAsync(CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<CentralUserRoleEnum>>("central/User/UserGetAllUserRolesQuery", new { }, cancellationToken);

        public Task<SwaggerResponse<UserModel>> GetByEmailAsync(string email, CancellationToken cancellationToken = default) =>
            PostAsync<UserModel>("central/User/UserGetByEmailQuery", new { Email = email }, cancellationToken);

        /// <summary>
        /// The id slot is null, so the new user is described by the request alone.
        /// </summary>
        public Task<SwaggerResponse<UserModel>> CreateAsync(UserCreateRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<UserModel>("central/User/UserCreateRequest", Command(null, request), cancellationToken);

        /// <summary>
        /// The result is a plain string rather than a user model.
        /// </summary>
        public Task<SwaggerResponse<string>> CreateTokenAsync(string id, UserCreateTokenRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<string>("central/User/UserCreateTokenRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// No request object is taken, so the command holds only the id. No role values are sent
        /// from here.
        /// </summary>
        public Task<SwaggerResponse<UserModel>> UpdateRolesAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<UserModel>("central/User/UserUpdateRolesRequest", Command(new { Id = id }, null), cancellationToken);

        public Task<SwaggerResponse<UserModel>> ChangePasswordAsync(string id, UserChangePasswordRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<UserModel>("central/User/UserChangePasswordRequest", Command(new { Id = id }, request), cancellationToken);

        public Task<SwaggerResponse<UserModel>> ChangeEmailAsync(string id, UserChangeEmailRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<UserModel>("central/User/UserChangeEmailRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// As with create, no id is sent. The answer is a UserLoginResponseModel rather than a
        /// UserModel.
        /// </summary>
        public Task<SwaggerResponse<UserLoginResponseModel>> LoginAsync(UserLoginRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<UserLoginResponseModel>("central/User/UserLoginRequest", Command(null, request), cancellationToken);

        public Task<SwaggerResponse<UserModel>> ChangePinAsync(string id, UserChangePinRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<UserModel>("central/User/UserChangePinRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// The file goes through the base's File helper and is placed under a File field of the
        /// payload.
        /// </summary>
        public Task<SwaggerResponse<UserModel>> UploadPictureFromUserAsync(string id, FileParameter file, CancellationToken cancellationToken = default) =>
            PostAsync<UserModel>("central/User/UserUploadPictureFromUserRequest", Command(new { Id = id }, new { File = File(file) }), cancellationToken);

        /// <summary>
        /// Only the id is sent, with no payload.
        /// </summary>
        public Task<SwaggerResponse<UserModel>> RemovePictureFromUserAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<UserModel>("central/User/UserRemovePictureFromUserRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
