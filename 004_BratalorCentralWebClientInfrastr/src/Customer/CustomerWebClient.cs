/*
 * Sends customer queries and commands to a remote customer service over HTTP and returns the
 * results as domain models. Each HandleAsync overload passes its query or command fields to the
 * matching call on one shared CustomersClient and unwraps the response body. Paged queries also
 * read the continuation token from the response headers. Every overload catches any exception and
 * rethrows whatever the inherited domainExceptionMapper returns, so callers see mapped exceptions
 * rather than raw transport errors. The overloads share no mutable state beyond that client, which
 * the constructor configures once, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json.Converters;

using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Models;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Queries;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.WebClient.Domain.Customer;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Models;

using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.Customer
{
    /// <summary>
    /// Implements ICustomerWebClient by choosing an overload on the query or command type.
    /// BaseWebClient, which is built from the assembly names, supplies the domainExceptionMapper
    /// that every catch block uses.
    /// </summary>
    public class CustomerWebClient : BaseWebClient, ICustomerWebClient
    {
        /// <summary>
        /// The client that does all HTTP work. It is created once in the constructor and reused by
        /// every overload, so its serializer settings apply to every request and response.
        /// </summary>
        private CustomersClient autoWebClient;

        /// <summary>
        /// The HttpClient is handed to CustomersClient, which then owns the HTTP calls. The
        /// assembly names go only to the base class.
        /// </summary>
        public CustomerWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
            : base(assemblyNames)
        {
            this.autoWebClient = new CustomersClient(httpClient);
            // Adds a StringEnumConverter so enum values in JSON bodies are written and read as
            // their names rather than numbers. Removing it would change the wire format for every
            // enum in every request and response.
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// Fetches one customer and its metadata by id through the cache endpoint. query must not
        /// be null, because query.Id is read without a null check.
        /// </summary>
        public async Task<CachedCustomerWithMetadataModel> HandleAsync(CachedCustomerWithMetadataGetByIdQuery query, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.GetByIdWithMetadataFromCacheAsync(
                        query.Id,
                        cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                // Catches any exception, including cancellation through cancellationToken, passes
                // it to the mapper, and throws the mapper's result in its place.
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Pages through cached customers with metadata. Each filter uses query?., so a null query
        /// sends all filters and paging values as null rather than throwing.
        /// </summary>
        public async Task<PagedResult<CachedCustomerWithMetadataModel>> HandleAsync(CachedCustomerWithMetadataGetAllQuery query, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                // Each id list is joined into one string value by
                // ListToCommaSeperatedValueConverter only when it is non-null. A null list sends
                // null, so that filter is left out instead of being sent empty. The single ids and
                // the id lists go out side by side, and the argument after InsightsAccountIds is
                // always null here.
                var httpResult = await autoWebClient.GetAllWithMetadataFromCacheAsync(
                        query?.Paged,
                        query?.CacheModifiedOnOrAfter,
                        query?.Ids == null ? null : ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query.Ids),
                        query?.CompassAccountId,
                        query?.CompassAccountIds == null ? null : ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query.CompassAccountIds),
                        query?.ProClinicId,
                        query?.ProClinicIds == null ? null : ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query.ProClinicIds),
                        query?.LinkAccountId,
                        query?.LinkAccountIds == null ? null : ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query.LinkAccountIds),
                        query?.InsightsAccountId,
                        query?.InsightsAccountIds == null ? null : ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query.InsightsAccountIds),
                        null,
                        query?.PageParameters?.MaxItemCount,
                        query?.PageParameters?.ContinuationToken,
                        cancellationToken)
                    .ConfigureAwait(false);

                // The body is cast to IEnumerable of the model, and the page token comes from the
                // "continuation-token" response header, not the body. For example, a response
                // whose header carries token T is returned with ContinuationToken = T. The caller
                // then puts T in PageParameters.ContinuationToken to get the next page.
                return new PagedResult<CachedCustomerWithMetadataModel>
                {
                    Items = (IEnumerable<CachedCustomerWithMetadataModel>)httpResult.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(httpResult.Headers, "continuation-token")
                };
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Returns one customer without metadata by id. query must be non-null, because query.Id is
        /// read directly.
        /// </summary>
        public async Task<CustomerModel> HandleAsync(CustomerGetByIdQuery query, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.GetByIdAsync(
                        query.Id,
                        cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<CustomerWithMetadataModel> HandleAsync(CustomerGetByIdWithMetadataQuery query, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.GetByIdWithMetadataAsync(
                        query.Id,
                        cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Looks up by user id rather than customer id and returns the customer with metadata.
        /// query must be non-null.
        /// </summary>
        public async Task<CustomerWithMetadataModel> HandleAsync(CustomerGetByUserIdWithMetadataQuery query, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.GetByUserIdWithMetadataAsync(
                        query.UserId,
                        cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<CustomerModel> HandleAsync(CustomerGetByUserIdQuery query, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.GetByUserIdAsync(
                        query.UserId,
                        cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Pages through customers with search text, a date range and sorting. Paging works the
        /// same way as the cached overload above: MaxItemCount caps the page, and the next token
        /// comes back in the header.
        /// </summary>
        public async Task<PagedResult<CustomerModel>> HandleAsync(CustomerGetAllQuery query, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                // DateField is nullable and stays null when unset. SortDirection is not
                // null-conditional after query?., so a non-null query always sends its enum name
                // as text, while a null query sends null.
                var httpResult = await autoWebClient.GetAllAsync(
                        query?.SearchText,
                        query?.DateOnOrAfter,
                        query?.DateOnOrBefore,
                        query?.DateField?.ToString(),
                        query?.SortDirection.ToString(),
                        query?.PageParameters?.MaxItemCount,
                        query?.PageParameters?.ContinuationToken,
                        cancellationToken)
                    .ConfigureAwait(false);

                return new PagedResult<CustomerModel>
                {
                    Items = (IEnumerable<CustomerModel>)httpResult.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(httpResult.Headers, "continuation-token")
                };
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Wraps a nested Query holding the same filters as CustomerGetAllQuery. Every access goes
        /// through query?.Query?., so a null outer or inner query sends all-null parameters.
        /// </summary>
        public async Task<PagedResult<CustomerWithMetadataModel>> HandleAsync(CustomerGetAllWithMetadataQuery query, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.GetAllWithMetadataAsync(
                        query?.Query?.SearchText,
                        query?.Query?.DateOnOrAfter,
                        query?.Query?.DateOnOrBefore,
                        query?.Query?.DateField?.ToString(),
                        query?.Query?.SortDirection.ToString(),
                        query?.Query?.PageParameters?.MaxItemCount,
                        query?.Query?.PageParameters?.ContinuationToken,
                        cancellationToken)
                    .ConfigureAwait(false);

                return new PagedResult<CustomerWithMetadataModel>
                {
                    Items = (IEnumerable<CustomerWithMetadataModel>)httpResult.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(httpResult.Headers, "continuation-token")
                };
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Returns every medical credential from the service, uncached. The query object is not
        /// read, so its contents do not change the request.
        /// </summary>
        public async Task<IEnumerable<MedicalCredentialModel>> HandleAsync(CustomerGetAllMedicalCredentialsQuery query, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.GetAllMedicalCredentialsAsync(
                        cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Same result type as the overload above but served from the cache endpoint. The query
        /// object is likewise ignored.
        /// </summary>
        public async Task<IEnumerable<MedicalCredentialModel>> HandleAsync(CustomerGetAllMedicalCredentialsFromCacheQuery query, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.GetAllMedicalCredentialsFromCacheAsync(
                        cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Sends the create request body and returns the created customer. command must be
        /// non-null, because command.Request is read directly.
        /// </summary>
        public async Task<CustomerModel> HandleAsync(CustomerCommand<CustomerCreateRequest> command, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.CreateAsync(command.Request, cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Sends the customer id as the route value and the request as the body. Although the id is
        /// read with ?., command.Request is read without it, so a null command still fails before
        /// any request is sent.
        /// </summary>
        public async Task<CustomerModel> HandleAsync(CustomerCommand<CustomerChangeContactInfoRequest> command, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.ChangeContactInfoAsync(
                        command?.Identifier?.Id,
                        command.Request,
                        cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Returns a CustomerWithMetadataModel rather than a CustomerModel, like the
        /// medical-credentials change below. The id and body are passed the same way as the
        /// contact-info change.
        /// </summary>
        public async Task<CustomerWithMetadataModel> HandleAsync(CustomerCommand<CustomerChangePrescriptionIssuedByRequest> command, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.ChangePrescriptionIssuedByAsync(
                        command?.Identifier?.Id,
                        command.Request, 
                        cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<CustomerWithMetadataModel> HandleAsync(CustomerCommand<CustomerChangeMedicalCredentialsRequest> command, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.ChangeMedicalCredentialsAsync(
                        command?.Identifier?.Id,
                        command.Request,
                        cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Changes contact info and partner in one call, passing the id and body as in the other
        /// change commands.
        /// </summary>
        public async Task<CustomerModel> HandleAsync(CustomerCommand<CustomerChangeContactInfoAndPartnerRequest> command, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.ChangeContactInfoAndPartnerAsync(
                        command?.Identifier?.Id,
                        command.Request, 
                        cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Returns the customer joined with its partner. query.Id is read without a null check.
        /// </summary>
        public async Task<CustomerWithPartnerModel> HandleAsync(CustomerGetByIdWithPartnerQuery query, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.GetByIdWithPartnerAsync(
                        query.Id,
                        cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Returns the customer with partner and commission data in one response.
        /// </summary>
        public async Task<CustomerWithPartnerAndCommissionsModel> HandleAsync(CustomerGetByIdWithPartnerAndCommissionsQuery query, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.GetByIdWithPartnerAndCommissionsAsync(
                        query.Id,
                        cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Downloads a clients spreadsheet and returns its raw bytes instead of a stream. All
        /// filter values come straight from query, so query must be non-null.
        /// </summary>
        public async Task<byte[]> HandleAsync(CustomerGetClientsExcelFileQuery query, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                // StreamToByteArrayConverter copies the response stream into an array. Because it
                // runs inside the try, failures while reading the stream are mapped the same way
                // as HTTP failures.
                return (StreamToByteArrayConverter.Convert((await autoWebClient.GetClientsExcelFileAsync(
                        query.Id,
                        query.SourceSystemId,
                        query.TargetFormatSystemId,
                        query.ScanBefore,
                        query.ScanOnOrAfter,
                        query.LucidClientGroupId,
                        cancellationToken)
                    .ConfigureAwait(false)).Stream));
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
        
        /// <summary>
        /// Lists the client-group summaries linked to the customer id.
        /// </summary>
        public async Task<IEnumerable<ClientGroupSummaryModel>> HandleAsync(CustomerGetLucidClientGroupsQuery query, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var httpResult = await autoWebClient.GetLucidClientGroupsAsync(
                        query.Id,
                        cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Uploads a client file for import into the system named by TargetSystemId. The command,
        /// its identifier, its request and its file must all be non-null, because none are
        /// null-checked.
        /// </summary>
        public async Task<CustomerClientImportResultModel> HandleAsync(CustomerCommand<CustomerUploadClientsRequest> command, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                // The file's stream, name and content type are wrapped in a FileParameter so the
                // client can send them as a file part. The stream is passed as is and is not
                // disposed here.
                var httpResult = await autoWebClient.UploadClientsAsync(
                        command.Identifier.Id,
                        command.Request.TargetSystemId,
                        new FileParameter(
                                command.Request.File.Stream, 
                                command.Request.File.FileName, 
                                command.Request.File.ContentType),
                        cancellationToken)
                    .ConfigureAwait(false);

                return httpResult.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
