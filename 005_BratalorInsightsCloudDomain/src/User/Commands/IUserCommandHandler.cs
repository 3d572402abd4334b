/*
 * User command contract combining request types from ZettaVision.CloudCore and from this domain.
 * The using aliases pin UserCreateTokenRequest to the Bratalor request namespace and the
 * change-password, create and login requests to the CloudCore one, so each name resolves to one
 * namespace even though both request namespaces are imported.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Models;
using Bratalor.Insights.Cloud.Domain.User.Commands.Request;
using UserCreateTokenRequest = Bratalor.Insights.Cloud.Domain.User.Commands.Request.UserCreateTokenRequest;
using UserChangePasswordRequest = ZettaVision.CloudCore.Domain.User.Commands.Requests.UserChangePasswordRequest;
using UserCreateRequest = ZettaVision.CloudCore.Domain.User.Commands.Requests.UserCreateRequest;
using UserLoginRequest = ZettaVision.CloudCore.Domain.User.Commands.Requests.UserLoginRequest;

namespace Bratalor.Insights.Cloud.Domain.User.Commands
{
	public interface IUserCommandHandler
	{
		/// <summary>
		/// Token creation yields a plain string rather than a model.
		/// </summary>
		Task<string> HandleAsync(UserCommand<UserCreateTokenRequest> command, CancellationToken cancellationToken = default);

		Task<UserModel> HandleAsync(UserCommand<UserUpdateRolesRequest> command, CancellationToken cancellationToken = default);

		Task<UserModel> HandleAsync(UserCommand<UserChangePasswordRequest> command, CancellationToken cancellationToken = default);

		Task<UserModel> HandleAsync(UserCommand<UserChangeEmailRequest> command, CancellationToken cancellationToken = default);

		Task<UserModel> HandleAsync(UserCommand<UserCreateRequest> command, CancellationToken cancellationToken = default);

		/// <summary>
		/// Login returns UserLoginResponseModel, unlike the role, password, email and create
		/// overloads, which return UserModel.
		/// </summary>
		Task<UserLoginResponseModel> HandleAsync(UserCommand<UserLoginRequest> command, CancellationToken cancellationToken = default);
	}
}
