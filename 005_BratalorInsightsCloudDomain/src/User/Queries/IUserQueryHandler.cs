/*
 * User query contract, overloaded on query type: roles for a user come back as
 * InsightsUserRoleEnum values, while the lookups by id, by email and the paged listing return
 * UserModel.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;
using Bratalor.Insights.Cloud.Domain.User.Models;

namespace Bratalor.Insights.Cloud.Domain.User.Queries
{
	public interface IUserQueryHandler
	{
		Task<IEnumerable<InsightsUserRoleEnum>> HandleAsync(UserGetRolesByIdQuery query, CancellationToken cancellationToken = default);

		Task<UserModel> HandleAsync(UserGetByIdQuery query, CancellationToken cancellationToken = default);

		Task<UserModel> HandleAsync(UserGetByEmailQuery query, CancellationToken cancellationToken = default);

		Task<PagedResult<UserModel>> HandleAsync(UserGetAllQuery query, CancellationToken cancellationToken = default);
	}
}
