/*
 * Sends referral bonus import queries and commands through one generated
 * ReferralBonusImportsClient and returns its results as domain models. The constructor wraps the
 * supplied HttpClient and registers JSON converters before any handler runs. Each HandleAsync
 * overload maps one query or command onto one client call and unwraps the response's Result; the
 * list query also reads the continuation-token header into a PagedResult. Every exception raised
 * inside a handler is replaced by the one domainExceptionMapper returns.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Queries;
using Bratalor.Central.WebClient.Domain.ReferralBonusImport;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.WebClient.Infrastructure.ReferralBonusImport
{
  public class ReferralBonusImportWebClient : BaseWebClient, IReferralBonusImportWebClient
  {
    /// <summary>
    /// Built once in the constructor and used by all four handlers, so the converters added there
    /// govern every request and response.
    /// </summary>
    private ReferralBonusImportsClient autoWebClient;
    public ReferralBonusImportWebClient(
      HttpClient httpClient,
      IEnumerable<string> assemblyNames) : base(assemblyNames)
    {
      autoWebClient = new ReferralBonusImportsClient(httpClient);
      autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
      autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
    }
    
    #region Queries
    //Query
    public async Task<ReferralBonusImportModel> HandleAsync(ReferralBonusImportGetByIdQuery query, CancellationToken cancellationToken = default)
    {
      try
      {
        var referralBonusImportModelResponse = await autoWebClient.GetByIdAsync(query.Id
                                                                              , cancellationToken)
                                                                  .ConfigureAwait(false);

        return referralBonusImportModelResponse.Result;
      }
      catch (System.Exception e)
      {
        throw domainExceptionMapper.Map(e);
      }
    }
    
    //Query
    public async Task<PagedResult<ReferralBonusImportModel>> HandleAsync(ReferralBonusImportGetAllQuery query, CancellationToken cancellationToken = default)
    {
      try
      {
        // CustomerId, ReferralCustomerId, ReferralRegistrationId, Type and Status are read without
        // ?., so a null query throws at the first argument, inside the try, and is mapped; the
        // later ?. operators only matter for a non-null query with null parts.
        var pageResponse = await autoWebClient.GetAllAsync(query.CustomerId
                                                         , query.ReferralCustomerId
                                                         , query.ReferralRegistrationId
                                                         , query.Type == null ? null : System.Enum.GetName(typeof(Bratalor.Central.Cloud.Domain.ReferralBonus.Models.ReferralBonusTypeEnum), query.Type)
                                                         , query?.CreatedOnOrAfter
                                                         , query?.CreatedBefore
                                                         , query?.ModifiedOnOrAfter
                                                         , query?.ModifiedBefore
                                                         , query.Status == null ? null : query.Status.ToString()
                                                         , query?.SearchText
                                                         , query?.PageParameters?.MaxItemCount
                                                         , query?.PageParameters?.ContinuationToken
                                                         , cancellationToken)
                                              .ConfigureAwait(false);
        // As in the other list handlers, the token for the next page is read from the
        // continuation-token response header and handed back for the caller to put into its next
        // PageParameters.
        return new PagedResult<ReferralBonusImportModel>()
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
    public async Task<ReferralBonusImportModel> HandleAsync(ReferralBonusImportCommand<ReferralBonusImportCreateRequest> command, CancellationToken cancellationToken = default)
    {
      try
      {
        // command?.Request lets a null command send a null request; the created import comes back
        // as the response's Result.
        var createResult = await autoWebClient.CreateAsync(command?.Request
                                                         , cancellationToken)
                                              .ConfigureAwait(false);
        return createResult.Result;
      }
      catch (System.Exception e)
      {
        throw domainExceptionMapper.Map(e);
      }
    }

    //Command
    public async Task<ReferralBonusImportModel> HandleAsync(ReferralBonusImportCommand<ReferralBonusImportRerunRequest> command, CancellationToken cancellationToken = default)
    {
      try
      {
        // Id and ETag come from the command's Identifier and are sent together with the request; a
        // null Identifier sends both as null, while a null command throws inside the try and is
        // mapped.
        var rerunResult = await autoWebClient.RerunAsync(command.Identifier?.Id
                                                       , command.Identifier?.ETag
                                                       , command?.Request
                                                       , cancellationToken)
                                             .ConfigureAwait(false);
        return rerunResult.Result;
      }
      catch (System.Exception e)
      {
        throw domainExceptionMapper.Map(e);
      }
    }
    #endregion
  }
}
