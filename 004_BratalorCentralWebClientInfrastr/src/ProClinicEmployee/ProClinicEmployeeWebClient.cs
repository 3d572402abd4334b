/*
 * Wraps a generated HTTP client for clinic employees behind a handler interface, choosing the
 * endpoint by the argument type of each HandleAsync overload. Single-item calls return the
 * response body's Result directly. The two list queries also read the continuation-token response
 * header into a PagedResult so that callers can page. Every handler runs its call inside a try
 * whose catch passes the exception to the inherited domain exception mapper and throws what that
 * returns. Most calls are addressed by clinic id, plus employee id for a single employee;
 * GetAllByUserId is keyed by user id alone.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Models;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Queries;
using Bratalor.Central.WebClient.Domain.ProClinicEmployee;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.ProClinicEmployee
{
    public class ProClinicEmployeeWebClient : BaseWebClient, IProClinicEmployeeWebClient
    {
        /// <summary>
        /// Built once in the constructor on the caller's HttpClient and shared by all handlers.
        /// </summary>
        private ProClinicEmployeesClient autoWebClient;

        public ProClinicEmployeeWebClient(System.Net.Http.HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new ProClinicEmployeesClient(httpClient);
            // Enums are serialized by name rather than by number, for both request bodies and
            // returned models.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// GetById
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<ProClinicEmployeeModel> HandleAsync(ProClinicEmployeeGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Query and its ids are read without null checks, so a null query throws inside
                // the try and is mapped like an HTTP failure.
                return (await autoWebClient.GetByIdAsync(query.ClinicId, query.Id, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// GetAll
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<PagedResult<ProClinicEmployeeModel>> HandleAsync(ProClinicEmployeeGetAllQuery query, CancellationToken cancellationToken)
        {
            // Unlike most handlers here, this overload has no default for cancellationToken, so
            // every caller must pass one.
            try
            {
                // Each ?. step yields null when a level is missing. A null query, or one without
                // PageParameters, still sends a request, with nulls for clinic id, paging flag,
                // max item count and token.
                var result = await autoWebClient.GetAllAsync(query?.ClinicId, query?.Paged, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);

                // Items holds only this page. ContinuationToken is read from the
                // continuation-token response header, and a caller can send it back as
                // PageParameters.ContinuationToken to get the next page.
                var pagedResult = new PagedResult<ProClinicEmployeeModel>
                {
                    Items = result.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token")
                };

                return pagedResult;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// GetAllWithDetails
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<PagedResult<ProClinicEmployeeWithDetailsModel>> HandleAsync(ProClinicEmployeeGetAllWithDetailsQuery query, CancellationToken cancellationToken)
        {
            // As with GetAll, no default is given for cancellationToken here.
            try
            {
                // The filter and paging values sit on the wrapped inner Query, so an absent inner
                // query or absent PageParameters sends nulls for all of them.
                var result = await autoWebClient.GetAllWithDetailsAsync(query?.Query?.ClinicId, query?.Query?.Paged, query?.Query?.PageParameters?.MaxItemCount, query?.Query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);

                // Built the same way as the GetAll result: this page's items plus the token from
                // the continuation-token header.
                var pagedResult = new PagedResult<ProClinicEmployeeWithDetailsModel>
                {
                    Items = result.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token")
                };

                return pagedResult;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<ProClinicEmployeeModel> HandleAsync(ProClinicEmployeeCommand<ProClinicEmployeeCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // The clinic id is taken from the identifier without null checks, so a null
                // command or identifier throws inside the try and is mapped.
                return (await autoWebClient.CreateAsync(command.Identifier.ClinicId, command.Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// ChangeRights
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<ProClinicEmployeeModel> HandleAsync(ProClinicEmployeeCommand<ProClinicEmployeeChangeRightsRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Both the clinic id and the employee id come from the identifier; the new rights
                // travel as the request body.
                return (await autoWebClient.ChangeRightsAsync(command.Identifier.ClinicId, command.Identifier.Id, command.Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Remove
        /// </summary>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task HandleAsync(ProClinicEmployeeCommand<ProClinicEmployeeRemoveRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Only the identifier's clinic id and id are sent. Nothing comes back, so success
                // is simply the absence of an exception.
                await autoWebClient.RemoveAsync(command.Identifier.ClinicId, command.Identifier.Id, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// GetByIdWithDetails
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<ProClinicEmployeeWithDetailsModel> HandleAsync(ProClinicEmployeeGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Same addressing as GetById, by clinic id then employee id, but returns the
                // details model.
                return (await autoWebClient.GetByIdWithDetailsAsync(query.ClinicId, query.Id, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// GetAllByUserId
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<IEnumerable<ProClinicEmployeeModel>> HandleAsync(ProClinicEmployeeGetAllByUserIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Returns a plain sequence with no continuation token and takes no paging
                // parameters, so this query returns everything in one response.
                return (await autoWebClient.GetAllByUserIdAsync(query.UserId, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
