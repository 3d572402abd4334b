/*
 * Puts domain-level handlers over the generated CustomerNetSuiteImportsClient, covering lookup by
 * id, a filtered paged list and a rerun command. The constructor registers an
 * AggregateEventModelJsonConverter before the enum-name converter on the inner client's serializer
 * settings. Each handler awaits one inner call and returns its Result. Any exception is rethrown
 * as the value from the base class's domainExceptionMapper.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.WebClient.Domain.CustomerNetSuiteImport;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Queries;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;


namespace Bratalor.Central.WebClient.Infrastructure.CustomerNetSuiteImport
{
    #pragma warning disable 1591
    public class CustomerNetSuiteImportWebClient: BaseWebClient, ICustomerNetSuiteImportWebClient
    {
        private CustomerNetSuiteImportsClient autoWebClient;

        public CustomerNetSuiteImportWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new CustomerNetSuiteImportsClient(httpClient);

            // Newtonsoft uses the first registered converter whose CanConvert accepts a type, so
            // this one is consulted before StringEnumConverter.
            autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<CustomerNetSuiteImportModel> HandleAsync(CustomerNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                return (await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<CustomerNetSuiteImportModel>> HandleAsync(CustomerNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Unlike the other arguments, query.Status is read without ?. and goes out as its
                // ToString() text. It becomes null when no status is set.
                var result = await autoWebClient.GetAllAsync(query?.NetSuiteCustomerId, query?.CreatedOnOrAfter, query?.CreatedBefore, query?.ModifiedOnOrAfter, query?.ModifiedBefore, query.Status?.ToString(), query?.SearchText, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
        
                // The paging token is taken from the "continuation-token" response header and
                // returned alongside the items.
                return new PagedResult <CustomerNetSuiteImportModel>{Items = result.Result, ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token") }; 
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<CustomerNetSuiteImportModel> HandleAsync(CustomerNetSuiteImportCommand<CustomerNetSuiteImportRerunForUserRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Along with the id, the Identifier's ETag is sent with the rerun request.
                return (await autoWebClient.RerunAsync((command).Identifier?.Id, (command).Identifier?.ETag, (command)?.Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

    }
    #pragma warning restore 1591
}
