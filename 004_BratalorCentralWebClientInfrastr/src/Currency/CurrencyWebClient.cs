/*
 * Serves currency queries through a CurrenciesClient, returning the response's Result and passing
 * any failure through the inherited domainExceptionMapper. Neither handler reads its query object,
 * so each sends the same request whatever the query holds.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.Currency.Models;
using Bratalor.Central.Cloud.Domain.Currency.Queries;
using Bratalor.Central.WebClient.Domain.Currency;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.Currency
{
  public class CurrencyWebClient : BaseWebClient, ICurrencyWebClient, ICurrencyQueryHandler
  {
    private CurrenciesClient autoWebClient;
    public CurrencyWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
    {
      this.autoWebClient = new CurrenciesClient(httpClient);
      this.autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
    }
    public async Task<IEnumerable<CurrencyModel>> HandleAsync(CurrencyGetAllFromCacheQuery query, CancellationToken cancellationToken = default(CancellationToken))
    {
      IEnumerable<CurrencyModel> result;
      try
      {
          CurrenciesClient autoWebClient = this.autoWebClient;
          CancellationToken cancellationToken2 = cancellationToken;
          // new int?() and null send both optional arguments as null, so the cache call sets
          // neither of them.
          result = ((await autoWebClient.GetAllFromCacheAsync(new int?(), null, cancellationToken2).ConfigureAwait(false)).Result);
      }
      catch (Exception exception)
      {
        throw this.domainExceptionMapper.Map(exception);
      }
      return result;
    }
    /// <summary>
    /// Unlike the cache handler, this method gives cancellationToken no default value, so callers
    /// must supply one.
    /// </summary>
    public async Task<IEnumerable<CurrencyModel>> HandleAsync(CurrencyGetAllQuery query, CancellationToken cancellationToken)
    {
      try
      {
        return ((await this.autoWebClient.GetAllAsync(cancellationToken).ConfigureAwait(false)).Result);
      }
      catch (Exception exception)
      {
        throw this.domainExceptionMapper.Map(exception);
      }
    }
  }
}
