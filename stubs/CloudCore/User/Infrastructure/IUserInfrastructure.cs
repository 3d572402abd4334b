// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.User.Aggregate;
using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;

namespace ZettaVision.CloudCore.Domain.User.Infrastructure;

public interface IUserReader
{
    Task<UserModel> HandleAsync(UserGetByIdQuery query, CancellationToken cancellationToken = default);

    Task<PagedResult<UserModel>> HandleAsync(UserGetAllQuery query, CancellationToken cancellationToken = default);
}

/// <summary>The user store; a password goes along on insert, or on update when it changes.</summary>
public interface IUserRepository
{
    Task<AggregateWithMetadata<UserAggregate>> LoadAsync(UserIdentifier identifier, CancellationToken cancellationToken = default);

    Task<UserModel> InsertAsync(UserAggregate aggregate, string password, CancellationToken cancellationToken = default);

    Task<UserModel> UpdateAsync(AggregateWithMetadata<UserAggregate> aggregateWithMetadata, CancellationToken cancellationToken = default);

    Task<UserModel> UpdateAsync(AggregateWithMetadata<UserAggregate> aggregateWithMetadata, string password, CancellationToken cancellationToken = default);
}

public interface IUserLoginHandler
{
    Task<UserLoginResponseModel> HandleAsync(UserLoginRequest request, CancellationToken cancellationToken = default);
}
