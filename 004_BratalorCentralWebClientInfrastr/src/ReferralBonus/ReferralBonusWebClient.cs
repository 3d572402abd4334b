/*
 * Forwards referral bonus queries to a generated HTTP client and returns its results as domain
 * models. The constructor builds one ReferralBonusesClient over the supplied HttpClient and
 * registers JSON converters on it. Every HandleAsync overload then passes its query's fields to
 * one client call and unwraps the response's Result; the list queries also read the
 * continuation-token header into a PagedResult. Each handler catches any exception and throws
 * whatever domainExceptionMapper returns for it, so callers get the mapped exception instead of
 * the original.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Queries;
using Bratalor.Central.WebClient.Domain.ReferralBonus;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.ReferralBonus
{
  public class ReferralBonusWebClient : BaseWebClient, IReferralBonusWebClient
  {
    /// <summary>
    /// Created once in the constructor and shared by every handler, so the converters registered
    /// there apply to all requests; it wraps the HttpClient passed in, which this class does not
    /// dispose.
    /// </summary>
    private ReferralBonusesClient autoWebClient;
    public ReferralBonusWebClient(
      HttpClient httpClient,
      IEnumerable<string> assemblyNames) : base(assemblyNames)
    {
      autoWebClient = new ReferralBonusesClient(httpClient);
      // Converters go into the client's own serializer settings before any handler can run, so
      // every request and response it handles uses them.
      autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
      // StringEnumConverter writes and reads enum values as their member names instead of their
      // numeric values.
      autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
    }

    #region Queries
    //Query
    public async Task<ReferralBonusModel> HandleAsync(ReferralBonusGetByIdQuery query, CancellationToken cancellationToken = default)
    {
      try
      {
        // query.Id is read without a null check, so a null query raises a NullReferenceException
        // inside the try and reaches the caller through the mapper like any request failure;
        // ConfigureAwait(false) lets the continuation run without returning to the caller's
        // synchronization context.
        var referralBonusModelResponse = await autoWebClient.GetByIdAsync(query.Id
                                                                        , cancellationToken)
                                                            .ConfigureAwait(false);
        // Only the deserialized body is returned; the status and headers on the response wrapper
        // are dropped.
        return referralBonusModelResponse.Result;
      }
      catch (System.Exception e)
      {
        // The mapped exception is thrown from here, so its stack trace starts in this handler and
        // the original survives only as far as Map keeps it.
        throw domainExceptionMapper.Map(e);
      }
    }
    
    //Query
    public async Task<PagedResult<ReferralBonusModel>> HandleAsync(ReferralBonusGetAllQuery query, CancellationToken cancellationToken = default)
    {
      try
      {
        // Every argument uses ?., so a null query, or a null PageParameters, sends null for that
        // parameter instead of throwing.
        var pageResponse = await autoWebClient.GetAllAsync(query?.BonusSubscriptionId
                                                         , query?.CreatedBefore
                                                         , query?.CreatedOnOrAfter
                                                         , ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.CustomerIdsOrReferralCustomerIds)
                                                         , query?.Paged
                                                         , query?.SearchText
                                                         , query?.Type == null ? null : query?.Type?.ToString()
                                                         , query?.CustomerId
                                                         , query?.PageParameters?.MaxItemCount
                                                         , query?.PageParameters?.ContinuationToken
                                                         , cancellationToken)
                                             .ConfigureAwait(false);
        // The next-page token comes back in the continuation-token response header, not the body;
        // a caller fetches the next page by copying ContinuationToken into the next query's
        // PageParameters.ContinuationToken.
        return new PagedResult<ReferralBonusModel>()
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
    
    //Query
    public async Task<ReferralBonusWithDetailsModel> HandleAsync(ReferralBonusGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
      try
      {
        var referralBonusModelResponse = await autoWebClient.GetByIdWithDetailsAsync(query.Id
                                                                                   , cancellationToken)
                                                            .ConfigureAwait(false);
        return referralBonusModelResponse.Result;
      }
      catch (System.Exception e)
      {
        throw domainExceptionMapper.Map(e);
      }
    }
    
    //Query
    public async Task<PagedResult<ReferralBonusWithDetailsModel>> HandleAsync(ReferralBonusGetAllWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
      try
      {
        // Same filters and paging as the plain GetAll, but read from the wrapped Query property,
        // so a null query or a null inner Query sends null for every filter.
        var pageResponse = await autoWebClient.GetAllWithDetailsAsync(query?.Query?.BonusSubscriptionId
                                                                    , query?.Query?.CreatedBefore
                                                                    , query?.Query?.CreatedOnOrAfter
                                                                    , ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Query?.CustomerIdsOrReferralCustomerIds)
                                                                    , query?.Query?.Paged
                                                                    , query?.Query?.SearchText
                                                                    , query?.Query?.Type == null ? null : query?.Query?.Type?.ToString()
                                                                    , query?.Query?.CustomerId
                                                                    , query?.Query?.PageParameters?.MaxItemCount
                                                                    , query?.Query?.PageParameters?.ContinuationToken
                                                                    , cancellationToken)
                                                        .ConfigureAwait(false);

        return new PagedResult<ReferralBonusWithDetailsModel>()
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

    public async Task<ReferralBonusSubscriptionSummaryModel> HandleAsync(ReferralBonusGetSubscriptionSummaryQuery query, CancellationToken cancellationToken = default)
    {
      try
      {
        // Keyed by BonusSubscriptionId rather than a bonus Id; a null query throws inside the try
        // and is mapped like any other failure.
        var referralBonusSubscriptionSummaryResponse = await autoWebClient.GetSubscriptionSummaryAsync(query.BonusSubscriptionId
                                                                                                     , cancellationToken)
                                                            .ConfigureAwait(false);
        return referralBonusSubscriptionSummaryResponse.Result;
      }
      catch (System.Exception e)
      {
        throw domainExceptionMapper.Map(e);
      }
    }
    #endregion
  }
}
