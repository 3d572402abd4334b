/*
 * Forwards referral bonus orchestration queries and commands to a generated
 * ReferralBonusOrchestrationsClient built once over the supplied HttpClient. Each HandleAsync
 * overload makes one client call and returns the response's Result; the list query also copies the
 * continuation-token header into a PagedResult for paging. Exceptions from any handler are
 * rethrown as whatever domainExceptionMapper makes of them.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Models;
using Bratalor.Central.WebClient.Domain.ReferralBonusOrchestration;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Infrastructure.ReferralBonusOrchestration
{
  public class ReferralBonusOrchestrationWebClient : BaseWebClient, IReferralBonusOrchestrationWebClient
  {
    /// <summary>
    /// Shared by all four handlers; only the constructor assigns it.
    /// </summary>
    private ReferralBonusOrchestrationsClient autoWebClient;
    public ReferralBonusOrchestrationWebClient(
      HttpClient httpClient,
      IEnumerable<string> assemblyNames) : base(assemblyNames)
    {
      autoWebClient = new ReferralBonusOrchestrationsClient(httpClient);
      // Only StringEnumConverter is registered here, so enum values travel as names; unlike the
      // bonus and import clients in this document, no AggregateEventModelJsonConverter is added.
      autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
    }

    #region Queries
    //Query
    public async Task<ReferralBonusOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
    {
      try
      {
        // IncludeHistory is forwarded unchanged alongside the Id; a null query throws inside the
        // try and is mapped.
        var orchestrationModelResponse = await autoWebClient.GetByIdAsync(query.Id
                                                                        , query.IncludeHistory
                                                                        , cancellationToken)
                                                        .ConfigureAwait(false);

        return orchestrationModelResponse.Result;
      }
      catch (System.Exception e)
      {
        throw domainExceptionMapper.Map(e);
      }
    }

    //Query
    public async Task<PagedResult<ReferralBonusOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
    {
      try
      {
        // This query filters on CreatedAfter, CreatedBefore and a Statuses list turned into one
        // argument by ConvertToCommaSeperatedValues; a null query sends every filter and paging
        // value as null.
        var pageResponse = await autoWebClient.GetAllAsync(query?.CreatedAfter
                                                         , query?.CreatedBefore
                                                         , ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Statuses)
                                                         , query?.PageParameters?.MaxItemCount
                                                         , query?.PageParameters?.ContinuationToken
                                                         , cancellationToken)
                                              .ConfigureAwait(false);
        // The next-page token is taken from the continuation-token response header; the caller
        // passes it back through PageParameters.ContinuationToken to continue listing.
        return new PagedResult<ReferralBonusOrchestrationModel>()
        {
          Items = pageResponse.Result,
          ContinuationToken = HttpHeaderReader.GetValue(pageResponse.Headers, "continuation-token"),
        };
      }
      catch (System.Exception e)
      {
        throw domainExceptionMapper.Map(e);
      }
    }
    #endregion

    #region Commands
    //Command
    public async Task<ReferralBonusOrchestrationModel> HandleAsync(ReferralBonusOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default)
    {
      try
      {
        // The client's CreateAsync takes only a cancellation token; the orchestration model it
        // returns is passed straight back.
        var updateStatusResult = await autoWebClient.CreateAsync(cancellationToken).ConfigureAwait(false);
        return updateStatusResult.Result;
      }
      catch (System.Exception e)
      {
        throw domainExceptionMapper.Map(e);
      }
    }

    //Command
    public async Task<ReferralBonusOrchestrationModel> HandleAsync(ReferralBonusOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
    {
      try
      {
        // Only Identifier.Id is sent, with no ETag; command and Identifier are dereferenced
        // without null checks, so a null in either throws inside the try and leaves through the
        // mapper.
        var terminateResponse = await autoWebClient.TerminateAsync(command.Identifier.Id
                                                                 , cancellationToken)
                                                 .ConfigureAwait(false);

        return terminateResponse.Result;
      }
      catch (System.Exception e)
      {
        throw domainExceptionMapper.Map(e);
      }
    }
    #endregion
  }
}
