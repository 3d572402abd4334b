using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;
using Bratalor.Central.Cloud.Domain.User.Models;

namespace Bratalor.Central.Cloud.Domain.User.Queries;

/// <summary>
///     The interface that represents all the User related queries
/// </summary>
public interface IUserQueryHandler
{
    /// <summary>
    ///     Gets the roles of a user by its id
    /// </summary>
    /// <param name="query">The query that represent the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task that represents the asynchronous operation, containing the entity of the query.</returns>
    Task<IEnumerable<CentralUserRoleEnum>> HandleAsync(UserGetRolesByIdQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets the UserModel model based on the searching options
    /// </summary>
    /// <param name="query">The query that represent the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task that represents the asynchronous operation, containing the entity of the query.</returns>
    Task<UserModel> HandleAsync(UserGetByIdQuery query, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Query for getting a single user by email for LUCID
    /// </summary>
    /// <param name="query">The query that represent the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task that represents the asynchronous operation, containing the entity of the query.</returns>
    Task<UserModel> HandleAsync(UserGetByEmailQuery query, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Query for getting all the available models based using the paging and filtering options
    /// </summary>
    /// <param name="query">The query that represent the parameters for any request</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task that represents the asynchronous operation, containing the entity of the PagedResult<UserModel>.</returns>
    Task<PagedResult<UserModel>> HandleAsync(UserGetAllQuery query,
        CancellationToken cancellationToken = default);
}
