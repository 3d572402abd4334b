/*
 * Declares one command, add-or-update of a LitmosUser, which returns the resulting user model. Its
 * request type ListmosUserAddOrUpdateRequest is reached through the partial namespace
 * Cloud.Domain, which resolves against the enclosing Bratalor.Central namespace.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LitmosUser.Commands;
using Bratalor.Central.Cloud.Domain.LitmosUser.Queries;
using Bratalor.Central.Cloud.Domain.LitmosUser.Models;
using System;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Domain.LitmosUser
{
    /// <summary>
    /// What LitmosUserWebClient answers over HTTP.
    /// </summary>
    public interface ILitmosUserWebClient
    {
        Task<LitmosUserModel> HandleAsync(LitmosUserCommand<Cloud.Domain.LitmosUser.Commands.Requests.ListmosUserAddOrUpdateRequest> command, CancellationToken cancellationToken = default);
    }
}
