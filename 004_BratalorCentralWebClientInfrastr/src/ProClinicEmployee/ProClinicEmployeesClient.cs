/*
 * Gives typed calls for the central host's pro clinic employee routes. Employees are addressed by
 * clinicId and id together. Lookups by user id span clinics and have no paging. Every method is a
 * POST through the inherited PostAsync. Commands pass ClinicId and, where needed, Id as Command's
 * first argument and the request as its second.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Models;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.ProClinicEmployee
{
    /// <summary>
    /// The HTTP calls of ProClinicEmployeeWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class ProClinicEmployeesClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient is passed straight to the base class.
        /// </summary>
        public ProClinicEmployeesClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// Both clinicId and id are sent, so the id alone does not select an employee in this body.
        /// </summary>
        public Task<SwaggerResponse<ProClinicEmployeeModel>> GetByIdAsync(string clinicId, string id, CancellationToken cancellationToken = default) =>
            PostAsync<ProClinicEmployeeModel>("central/ProClinicEmployee/ProClinicEmployeeGetByIdQuery", new { ClinicId = clinicId, Id = id }, cancellationToken);

        /// <summary>
        /// clinicId and paged sit at the top level, and the paging values go under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ProClinicEmployeeModel>>> GetAllAsync(string clinicId, bool? paged, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ProClinicEmployeeModel>>("central/ProClinicEmployee/ProClinicEmployeeGetAllQuery", new { ClinicId = clinicId, Paged = paged, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Same parameters as GetAllAsync, but the body is wrapped under a Query property; each
        /// method keeps its own shape.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ProClinicEmployeeWithDetailsModel>>> GetAllWithDetailsAsync(string clinicId, bool? paged, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ProClinicEmployeeWithDetailsModel>>("central/ProClinicEmployee/ProClinicEmployeeGetAllWithDetailsQuery", new { Query = new { ClinicId = clinicId, Paged = paged, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } } }, cancellationToken);

        /// <summary>
        /// clinicId is annotated nullable here but not in the queries. It is the only identifying
        /// value sent, since the caller gives no employee id.
        /// </summary>
        public Task<SwaggerResponse<ProClinicEmployeeModel>> CreateAsync(string? clinicId, ProClinicEmployeeCreateRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ProClinicEmployeeModel>("central/ProClinicEmployee/ProClinicEmployeeCreateRequest", Command(new { ClinicId = clinicId }, request), cancellationToken);

        /// <summary>
        /// Command gets ClinicId and Id together, with the rights request as the body.
        /// </summary>
        public Task<SwaggerResponse<ProClinicEmployeeModel>> ChangeRightsAsync(string? clinicId, string id, ProClinicEmployeeChangeRightsRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ProClinicEmployeeModel>("central/ProClinicEmployee/ProClinicEmployeeChangeRightsRequest", Command(new { ClinicId = clinicId, Id = id }, request), cancellationToken);

        /// <summary>
        /// Returns a plain Task with no employee model. The body carries ClinicId and Id and a null
        /// request.
        /// </summary>
        public Task RemoveAsync(string? clinicId, string id, CancellationToken cancellationToken = default) =>
            PostAsync("central/ProClinicEmployee/ProClinicEmployeeRemoveRequest", Command(new { ClinicId = clinicId, Id = id }, null), cancellationToken);

        /// <summary>
        /// Sends the same ClinicId and Id pair as GetByIdAsync, to the with-details route.
        /// </summary>
        public Task<SwaggerResponse<ProClinicEmployeeWithDetailsModel>> GetByIdWithDetailsAsync(string clinicId, string id, CancellationToken cancellationToken = default) =>
            PostAsync<ProClinicEmployeeWithDetailsModel>("central/ProClinicEmployee/ProClinicEmployeeGetByIdWithDetailsQuery", new { ClinicId = clinicId, Id = id }, cancellationToken);

        /// <summary>
        /// Takes only userId, not a clinic, and returns IEnumerable with no paging parameters.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<ProClinicEmployeeModel>>> GetAllByUserIdAsync(string userId, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<ProClinicEmployeeModel>>("central/ProClinicEmployee/ProClinicEmployeeGetAllByUserIdQuery", new { UserId = userId }, cancellationToken);
    }
}
