/*
 * Asks the host to add or update one Litmos user by posting an Id key through Command, with a null
 * request, and returns the resulting user model. The only state is the HttpClient given to the
 * base class.
 */
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LitmosUser.Commands;
using Bratalor.Central.Cloud.Domain.LitmosUser.Queries;
using Bratalor.Central.Cloud.Domain.LitmosUser.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Newtonsoft.Json;

namespace Bratalor.Central.WebClient.Infrastructure.LitmosUser
{
    /// <summary>
    /// The HTTP calls of LitmosUserWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class LitmosUsersClient : CentralApiClient
    {
        /// <summary>
        /// Passes the HttpClient to CentralApiClient; no other state.
        /// </summary>
        public LitmosUsersClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The route string is used exactly as written and spells the handler
        /// ListmosUserAddOrUpdateRequest. Changing that text changes which host route is called,
        /// whatever the class is named.
        /// </summary>
        public Task<SwaggerResponse<LitmosUserModel>> AddOrUpdateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<LitmosUserModel>("central/LitmosUser/ListmosUserAddOrUpdateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
