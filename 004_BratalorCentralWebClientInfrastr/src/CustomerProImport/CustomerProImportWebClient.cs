/*
 * Turns customer pro import queries and commands into calls on an inner CustomerProImportsClient,
 * so callers deal only with domain types. The argument type picks the HandleAsync overload, and
 * each overload forwards its fields to one client method and returns the response's Result. Every
 * failure is rethrown as whatever the inherited domain exception mapper returns. The list call
 * also copies the paging token from a response header into the result.
 */
namespace Bratalor.Central.WebClient.Infrastructure.CustomerProImport
{
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands;
    using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests;
    using Bratalor.Central.Cloud.Domain.CustomerProImport.Models;
    using Bratalor.Central.Cloud.Domain.CustomerProImport.Queries;
    using Bratalor.Central.WebClient.Domain.CustomerProImport;
    using Bratalor.Central.WebClient.Infrastructure.Common;
    using ZettaVision.CloudCore.Domain;


    public class CustomerProImportWebClient : BaseWebClient, ICustomerProImportWebClient
    {
        /// <summary>
        /// Built once in the constructor, with its serializer settings fixed, then shared by every
        /// call on this instance.
        /// </summary>
        private readonly CustomerProImportsClient autoWebClient;

        public CustomerProImportWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new CustomerProImportsClient(httpClient);
            // The converters are registered before any call can run, so every request and response
            // uses them. StringEnumConverter reads and writes enums as names rather than numbers.
            autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
            autoWebClient.JsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
        }

        public async Task<CustomerProImportModel> HandleAsync(CustomerProImportGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
                var model = response.Result;

                return model;
            }
            catch (System.Exception updException)
            {
                // Every exception is caught here, cancellation included, and the mapper's result
                // is thrown in place of the original.
                throw domainExceptionMapper.Map(updException);
            }
        }

        public async Task<PagedResult<CustomerProImportModel>> HandleAsync(CustomerProImportGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Status is sent as its ToString text, so a null Status sends null. The first
                // argument is always null.
                var response = await autoWebClient.GetAllAsync(null, query?.CreatedOnOrAfter, query?.CreatedBefore, query?.ModifiedOnOrAfter, query?.ModifiedBefore, query.Status?.ToString(), query?.ProClinicId, query?.SearchText, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
                var results = new PagedResult<CustomerProImportModel>
                {
                    Items = response.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(response.Headers, "continuation-token")
                };

                return results;
            }
            catch (System.Exception updException)
            {
                throw domainExceptionMapper.Map(updException);
            }
        }

        public async Task<CustomerProImportModel> HandleAsync(CustomerProImportCommand<CustomerProImportAddRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Only the identifier's id is sent. The command's Request is not passed to the
                // client.
                var response = await autoWebClient.AddAsync(command?.Identifier?.Id, cancellationToken).ConfigureAwait(false);
                var model = response.Result;

                return model;
            }
            catch (System.Exception updException)
            {
                throw domainExceptionMapper.Map(updException);
            }
        }

        public async Task<CustomerProImportModel> HandleAsync(CustomerProImportCommand<CustomerProImportRerunRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Unlike Add, Rerun sends the identifier's ETag and the Request object along with
                // the id.
                var response = await autoWebClient.RerunAsync(command.Identifier?.Id, command.Identifier?.ETag, command?.Request, cancellationToken).ConfigureAwait(false);
                var model = response.Result;

                return model;
            }
            catch (System.Exception updException)
            {
                throw domainExceptionMapper.Map(updException);
            }
        }
    }
}
