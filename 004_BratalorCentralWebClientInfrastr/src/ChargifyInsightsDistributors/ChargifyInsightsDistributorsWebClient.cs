/*
 * Exposes ChargifyInsightsDistributor queries and commands as async handlers backed by the
 * generated ChargifyInsightsDistributorsClient. That client is built once in the constructor
 * around the caller's HttpClient and shared by all handlers. Each handler forwards the relevant
 * fields, awaits the HTTP call and returns its Result, and the two list handlers pair the returned
 * items with the continuation-token header in a PagedResult. A failure anywhere in a handler,
 * including argument access, is caught and replaced by the exception from the inherited
 * domainExceptionMapper.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Models;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Queries;
using Bratalor.Central.WebClient.Domain.ChargifyInsightsDistributors;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;

namespace Bratalor.Central.WebClient.Infrastructure.ChargifyInsightsDistributors
{
    public class ChargifyInsightsDistributorsWebClient : BaseWebClient, IChargifyInsightsDistributorsWebClient
    {
        /// <summary>
        /// Holds the generated HTTP client. It is assigned only in the constructor, so every
        /// handler shares its serializer settings.
        /// </summary>
        private ChargifyInsightsDistributorsClient autoWebClient;
        
        public ChargifyInsightsDistributorsWebClient(System.Net.Http.HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new ChargifyInsightsDistributorsClient(httpClient);
            autoWebClient.JsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
        }
        
		public async Task<ChargifyInsightsDistributorModel> HandleAsync(ChargifyInsightsDistributorGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
	    {
		    try
		    {
			    // ConfigureAwait(false) lets the rest of the method resume on any thread instead
			    // of the caller's synchronization context.
			    var result = await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
				return result.Result;
			}
			catch (Exception exception)
			{
				// Catching Exception means a cancellation through cancellationToken also goes
				// through the mapper before reaching the caller.
				throw domainExceptionMapper.Map(exception);
			}
	    }

		public async Task<PagedResult<ChargifyInsightsDistributorModel>> HandleAsync(ChargifyInsightsDistributorGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
		{
			try
			{
				var result = await autoWebClient.GetAllAsync(query?.Archived, query?.SearchText, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
				return new PagedResult<ChargifyInsightsDistributorModel>
				{
					Items = result.Result,
					ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token")
				};
			}
			catch (Exception exception)
			{
				throw domainExceptionMapper.Map(exception);
			}
		}

		public async Task<ChargifyInsightsDistributorModel> HandleAsync(ChargifyInsightsDistributorCommand<ChargifyInsightsDistributorAddRequest> command, CancellationToken cancellationToken = default(CancellationToken))
		{
			try
			{
				// Id and Request are read without null checks, so a null command or Identifier
				// throws before any request is sent, and that exception is mapped too.
				var result = await autoWebClient.AddAsync(command.Identifier.Id, command.Request, cancellationToken).ConfigureAwait(false);
				return result.Result;
			}
			catch (Exception exception)
			{
				throw domainExceptionMapper.Map(exception);
			}
		}
		
		public async Task<ChargifyInsightsDistributorModel> HandleAsync(ChargifyInsightsDistributorCommand<ChargifyInsightsDistributorChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken))
		{
			try
			{
				var result = await autoWebClient.ChangeAsync(command?.Identifier?.Id, command?.Identifier?.ETag, command?.Request, cancellationToken).ConfigureAwait(false);
				return result.Result;
			}
			catch (Exception exception)
			{
				throw domainExceptionMapper.Map(exception);
			}
		}

		public async Task<MetafieldModel> HandleAsync(ChargifyInsightsDistributorCommand<ChargifyInsightsDistributorUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default(CancellationToken))
		{
			try
			{
				var result = await autoWebClient.UpdateChargifyMetafieldAsync(cancellationToken).ConfigureAwait(false);
				return result.Result;
			}
			catch (Exception exception)
			{
				throw domainExceptionMapper.Map(exception);
			}
		}

		public async Task<PagedResult<DistributorModel>> HandleAsync(ChargifyInsightsDistributorGetAllInsightsDistributors query, CancellationToken cancellationToken = default(CancellationToken))
		{
			try
			{
				// OnlyUnmapped is the only value read from the query, and a null query throws here
				// inside the try.
				var result = await autoWebClient.GetAllInsightsDistributorsAsync(query.OnlyUnmapped, null, null, cancellationToken).ConfigureAwait(false);
				// The result is a PagedResult of DistributorModel, the Insights type, not
				// ChargifyInsightsDistributorModel. Its ContinuationToken comes from the same
				// response header as in the GetAll handler.
				return new PagedResult<DistributorModel>
				{
					Items = result.Result,
					ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token")
				};
			}
			catch (Exception exception)
			{
				throw domainExceptionMapper.Map(exception);
			}
		}
    }
}
