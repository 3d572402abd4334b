/*
 * Implements the ChargifyCompass5Product web client interface on top of a generated
 * ChargifyCompass5ProductsClient. Each HandleAsync overload takes one query or command, calls the
 * matching client method and returns the response's Result. Paged lists also copy the
 * continuation-token response header into a PagedResult. Every handler wraps its call in try/catch
 * and rethrows the exception returned by the inherited domainExceptionMapper in place of the
 * caught one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Models;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Queries;
using Bratalor.Central.WebClient.Domain.ChargifyCompass5Product;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Pro.WebClient.Domain.Product.Models;


namespace Bratalor.Central.WebClient.Infrastructure.ChargifyCompass5Product
{
    public class ChargifyCompass5ProductWebClient : BaseWebClient, IChargifyCompass5ProductWebClient
    {
        private ChargifyCompass5ProductsClient autoWebClient;
        
        public ChargifyCompass5ProductWebClient(System.Net.Http.HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new ChargifyCompass5ProductsClient(httpClient);
            // StringEnumConverter makes Newtonsoft.Json write and read enum values in request and
            // response bodies as their names rather than as numbers.
            autoWebClient.JsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
        }
        
		public async Task<ChargifyCompass5ProductModel> HandleAsync(ChargifyCompass5ProductGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
	    {
		    try
		    {
			    // query is not null-checked, so a null query throws here inside the try, and that
			    // exception is mapped like any other.
			    var result = await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
				return result.Result;
			}
			catch (Exception exception)
			{
				throw domainExceptionMapper.Map(exception);
			}
	    }

		public async Task<PagedResult<ChargifyCompass5ProductModel>> HandleAsync(ChargifyCompass5ProductGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
		{
			try
			{
				// The null-conditional chain turns a null query or null PageParameters into null
				// arguments instead of an exception. For example, a query with only SearchText set
				// sends null for Archived, MaxItemCount and ContinuationToken.
				var result = await autoWebClient.GetAllAsync(query?.Archived, query?.SearchText, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
				// The next-page token arrives as an HTTP response header, not in the body, so it
				// is read from result.Headers. The caller passes it back in
				// PageParameters.ContinuationToken to fetch the following page.
				return new PagedResult<ChargifyCompass5ProductModel>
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
		
		public async Task<IEnumerable<ProductResponse>> HandleAsync(ChargifyCompass5ProductGetAllProProducts query, CancellationToken cancellationToken = default(CancellationToken))
		{
			try
			{
				var result = await autoWebClient.GetAllProProductsAsync(query.OnlyUnmapped, cancellationToken).ConfigureAwait(false);
				return result.Result;
			}
			catch (Exception exception)
			{
				throw domainExceptionMapper.Map(exception);
			}
		}

		public async Task<ChargifyCompass5ProductModel> HandleAsync(ChargifyCompass5ProductCommand<ChargifyCompass5ProductAddRequest> command, CancellationToken cancellationToken = default(CancellationToken))
		{
			try
			{
				var result = await autoWebClient.AddAsync(command.Identifier.Id, command.Request, cancellationToken).ConfigureAwait(false);
				return result.Result;
			}
			catch (Exception exception)
			{
				throw domainExceptionMapper.Map(exception);
			}
		}
		
		public async Task<ChargifyCompass5ProductModel> HandleAsync(ChargifyCompass5ProductCommand<ChargifyCompass5ProductChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken))
		{
			try
			{
				// The ETag held in the Identifier is sent with the change request alongside the
				// Id. Unlike AddAsync above, a null command or Identifier yields null arguments
				// here rather than a local exception.
				var result = await autoWebClient.ChangeAsync(command?.Identifier?.Id, command?.Identifier?.ETag, command?.Request, cancellationToken).ConfigureAwait(false);
				return result.Result;
			}
			catch (Exception exception)
			{
				throw domainExceptionMapper.Map(exception);
			}
		}

		public async Task<MetafieldModel> HandleAsync(ChargifyCompass5ProductCommand<ChargifyCompass5ProductUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default(CancellationToken))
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
	}
}
