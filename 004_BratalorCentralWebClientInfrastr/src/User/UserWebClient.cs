/*
 * Exposes user reads and user commands (create, login, token creation, role update, password,
 * email, PIN and picture changes) as HandleAsync overloads that forward to a users HTTP client.
 * The constructor builds that client around the supplied HttpClient and registers a string enum
 * converter. Each overload then pulls the identifier and request out of its query or command,
 * awaits the matching client call with ConfigureAwait(false) and returns its Result. Paged listing
 * copies the continuation-token response header into a PagedResult. All overloads catch any
 * exception and throw the one the inherited domainExceptionMapper produces for it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.User.Commands.Request;
using Bratalor.Central.Cloud.Domain.User.Models;
using Bratalor.Central.Cloud.Domain.User.Queries;
using Bratalor.Central.WebClient.Domain.User;
using Bratalor.Central.WebClient.Domain.User.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;

namespace Bratalor.Central.WebClient.Infrastructure.User;
public class UserWebClient : BaseWebClient, IUserWebClient
{
    /// <summary>
    /// Shared by all overloads once the constructor has run.
    /// </summary>
    private UsersClient autoWebClient;

    public UserWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
    {
        this.autoWebClient = new UsersClient(httpClient);
        // Registered once here, so enums such as CentralUserRoleEnum are sent and read as names.
        autoWebClient.JsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
    }

    public async Task<UserModel> HandleAsync(UserGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            // query.Id is read directly, so a null query fails inside the try and reaches the
            // mapper.
            return (await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            // Cancellation and HTTP failures alike are caught here and replaced by whatever
            // exception the inherited mapper returns.
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<PagedResult<UserModel>> HandleAsync(UserGetAllQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            // Ids are joined into one comma-separated value and sent alongside the Email filter;
            // with a null query or null PageParameters every argument becomes null.
            var result = await autoWebClient.GetAllAsync(ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Ids), query?.Email
                , query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken
                , cancellationToken).ConfigureAwait(false);
            // Callers fetch the next page by feeding the returned ContinuationToken back in
            // PageParameters.ContinuationToken.
            return new PagedResult<UserModel>
            {
                Items = result.Result,
                ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token"),
            };
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<IEnumerable<CentralUserRoleEnum>> HandleAsync(UserGetAllUserRolesQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            // The query object supplies no arguments; the role list comes entirely from the
            // service response.
            return (await autoWebClient.GetAllUserRolesAsync(cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }


    public async Task<UserModel> HandleAsync(UserGetByEmailQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            // A null query sends a null email rather than failing locally.
            return (await autoWebClient.GetByEmailAsync(query?.Email, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<UserModel> HandleAsync(UserCommand<UserCreateRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            var request = command?.Request;
            // The whole UserCreateRequest is sent, unlike the orchestration create, which sends
            // only its Input.
            return (await autoWebClient.CreateAsync(request, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<string> HandleAsync(UserCommand<UserCreateTokenRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            var request = command.Request;
            var id = command?.Identifier?.Id;
            // The user id and the token request go as separate arguments, and the token comes back
            // as a plain string.
            return (await autoWebClient.CreateTokenAsync(id, request, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<UserModel> HandleAsync(UserCommand<UserUpdateRolesRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            // A missing command or Identifier yields a null id passed to the client rather than an
            // exception here.
            var id = command?.Identifier?.Id;
            return (await autoWebClient.UpdateRolesAsync(id, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<UserModel> HandleAsync(UserCommand<UserChangePasswordRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            // The id names the user and the request carries the new password; either is null when
            // the command or that part is null.
            var id = command?.Identifier?.Id;
            var request = command?.Request;
            return (await autoWebClient.ChangePasswordAsync(id, request, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<UserModel> HandleAsync(UserCommand<UserChangeEmailRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            var id = command?.Identifier?.Id;
            var request = command?.Request;
            return (await autoWebClient.ChangeEmailAsync(id, request, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<UserLoginResponseModel> HandleAsync(UserCommand<UserLoginRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            var request = command?.Request;
            // Login sends only the request, with no user id, and returns a UserLoginResponseModel
            // rather than a UserModel.
            return (await autoWebClient.LoginAsync(request, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<UserModel> HandleAsync(UserCommand<UserChangePinRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            var id = command?.Identifier?.Id;
            var request = command?.Request;
            // As with password and email changes, the id and the PIN request are sent as separate
            // arguments.
            return (await autoWebClient.ChangePinAsync(id, request, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<UserModel> HandleAsync(UserCommand<UserUploadPictureFromUserRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            var id = command?.Identifier?.Id;
            // The domain file is repackaged as a FileParameter carrying its stream, file name and
            // content type, and a null File sends null; the stream is passed on, not read or
            // disposed here.
            var file = command.Request.File == null ? null : new FileParameter(command.Request.File.Stream, command.Request.File.FileName, command.Request.File.ContentType);
            return (await autoWebClient.UploadPictureFromUserAsync(id, file, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<UserModel> HandleAsync(UserCommand<UserRemovePictureFromUserRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            var id = command?.Identifier?.Id;
            // Removal needs only the user id and returns the user model from the response.
            return (await autoWebClient.RemovePictureFromUserAsync(id, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }
}
