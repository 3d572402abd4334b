/*
 * Asks a remote HTTP API to add or update one LitmosUser and returns the resulting model, through
 * a single inner client built on the injected HttpClient. Errors, cancellation included, leave
 * through the base class's domainExceptionMapper.
 */
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LitmosUser.Commands;
using Bratalor.Central.Cloud.Domain.LitmosUser.Queries;
using Bratalor.Central.Cloud.Domain.LitmosUser.Models;
using Bratalor.Central.WebClient.Domain.LitmosUser;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Bratalor.Central.WebClient.Infrastructure.LitmosUser
{
    public class LitmosUserWebClient : BaseWebClient, ILitmosUserWebClient
    {
        private LitmosUsersClient autoWebClient;

        public LitmosUserWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            this.autoWebClient = new LitmosUsersClient(httpClient);
            // Enum values are sent and read as names rather than integers.
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<LitmosUserModel> HandleAsync(LitmosUserCommand<Cloud.Domain.LitmosUser.Commands.Requests.ListmosUserAddOrUpdateRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Only the identifier's Id is sent; the command's Request is never read. A null
                // command or Identifier passes a null id instead of failing here.
                var response = await this.autoWebClient.AddOrUpdateAsync(command?.Identifier?.Id, cancellationToken).ConfigureAwait(false);

                return response.Result;
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }
    }
}
