/*
 * Adapts a generated HTTP client for physical product categories to a handler interface. Each
 * HandleAsync overload picks one endpoint by the type of its argument, returns the response's
 * Result, and rethrows any failure through the inherited domain exception mapper. The constructor
 * builds the inner client on the supplied HttpClient and adds enum conversion, which every handler
 * then relies on. Three overloads read the categories (directly, from cache, or by version) and
 * one changes them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Queries;
using Bratalor.Central.WebClient.Domain.PhysicalProductCategories;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.PhysicalProductCategories
{
    public class PhysicalProductCategoriesWebClient : BaseWebClient, IPhysicalProductCategoriesWebClient
    {
        /// <summary>
        /// Created once in the constructor and shared by every handler; the HttpClient it wraps is
        /// supplied by the caller.
        /// </summary>
        private PhysicalProductCategoriesClient autoWebClient;

        public PhysicalProductCategoriesWebClient(System.Net.Http.HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new PhysicalProductCategoriesClient(httpClient);
            // StringEnumConverter makes Newtonsoft.Json write and read enum values as their names
            // rather than integers, so enum members in requests and models are matched by name.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// Get
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Only the cancellation token is forwarded to GetAsync. ConfigureAwait(false) lets
                // the rest of the method run without the captured synchronization context.
                return (await autoWebClient.GetAsync(cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                // The catch takes every exception, including cancellation and HTTP failures, so
                // callers receive whatever exception the mapper returns rather than the raw one.
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// GetFromCache
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetFromCacheQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                return (await autoWebClient.GetFromCacheAsync(cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// GetByVersion
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetByVersionQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // A null query throws NullReferenceException here, inside the try, so that failure
                // also goes through the mapper.
                return (await autoWebClient.GetByVersionAsync(query.Version, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Change
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesCommand<PhysicalProductCategoriesChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Null-conditional access means a null command or identifier sends a null ETag and
                // a null request to ChangeAsync instead of failing before the call.
                return (await autoWebClient.ChangeAsync(command?.Identifier?.ETag, command?.Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
