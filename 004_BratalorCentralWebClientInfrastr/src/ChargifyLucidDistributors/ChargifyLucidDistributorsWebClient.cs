/*
 * Wraps the generated ChargifyLucidDistributorsClient so that each ChargifyLucidDistributor query
 * or command is handled by one HandleAsync overload. Each overload makes a single HTTP call and
 * returns the deserialized Result. The constructor must run first, because it creates the client
 * and registers the enum converter that every later call relies on. List handlers return a
 * PagedResult whose ContinuationToken is read from the response headers, and every handler routes
 * failures through the inherited domainExceptionMapper.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Models;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Queries;
using Bratalor.Central.WebClient.Domain.ChargifyLucidDistributors;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Models;

namespace Bratalor.Central.WebClient.Infrastructure.ChargifyLucidDistributors
{
    public class ChargifyLucidDistributorsWebClient : BaseWebClient, IChargifyLucidDistributorsWebClient
    {
        private ChargifyLucidDistributorsClient autoWebClient;
        
        public ChargifyLucidDistributorsWebClient(System.Net.Http.HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            // The HttpClient is handed to the generated client as is; this class adds no base
            // address or headers of its own.
            autoWebClient = new ChargifyLucidDistributorsClient(httpClient);
            autoWebClient.JsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
        }
        
		public async Task<ChargifyLucidDistributorModel> HandleAsync(ChargifyLucidDistributorGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
	    {
		    try
		    {
			    var result = await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
				return result.Result;
			}
			catch (Exception exception)
			{
				// The try covers both the call and the read of result.Result, so a failure in
				// either is mapped.
				throw domainExceptionMapper.Map(exception);
			}
	    }

		public async Task<PagedResult<ChargifyLucidDistributorModel>> HandleAsync(ChargifyLucidDistributorGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
		{
			try
			{
				// With a null query, every filter and paging argument becomes null, so the request
				// carries no filter or paging values.
				var result = await autoWebClient.GetAllAsync(query?.Archived, query?.SearchText, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
				return new PagedResult<ChargifyLucidDistributorModel>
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

		public async Task<ChargifyLucidDistributorModel> HandleAsync(ChargifyLucidDistributorCommand<ChargifyLucidDistributorAddRequest> command, CancellationToken cancellationToken = default(CancellationToken))
		{
			try
			{
				// AddAsync takes the Id separately from the Request body, so the Identifier must
				// be set on the command before this handler runs.
				var result = await autoWebClient.AddAsync(command.Identifier.Id, command.Request, cancellationToken).ConfigureAwait(false);
				return result.Result;
			}
			catch (Exception exception)
			{
				throw domainExceptionMapper.Map(exception);
			}
		}
		
		public async Task<ChargifyLucidDistributorModel> HandleAsync(ChargifyLucidDistributorCommand<ChargifyLucidDistributorChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken))
		{
			try
			{
				// Id and ETag both come from the Identifier and are sent with the Request. A null
				// anywhere in the chain is forwarded as null rather than thrown here.
				var result = await autoWebClient.ChangeAsync(command?.Identifier?.Id, command?.Identifier?.ETag, command?.Request, cancellationToken).ConfigureAwait(false);
				return result.Result;
			}
			catch (Exception exception)
			{
				throw domainExceptionMapper.Map(exception);
			}
		}

		public async Task<MetafieldModel> HandleAsync(ChargifyLucidDistributorCommand<ChargifyLucidDistributorUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default(CancellationToken))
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

		public async Task<PagedResult<DistributorModel>> HandleAsync(ChargifyLucidDistributorGetAllLucidDistributors query, CancellationToken cancellationToken = default(CancellationToken))
		{
			try
			{
				// Reads query.OnlyUnmapped directly, so unlike the GetAll handler, a null query
				// throws here and is mapped in the catch.
				var result = await autoWebClient.GetAllLucidDistributorsAsync(query.OnlyUnmapped, null, null, cancellationToken).ConfigureAwait(false);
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
