/*
 * Declares payment profile operations: read one by id, read a paged set with or without details,
 * create a profile, and remove one. All are HandleAsync overloads told apart by the query type or
 * by the request type inside the generic command.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Commands;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Models;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.PaymentProfile
{
    /// <summary>
    /// What PaymentProfileWebClient answers over HTTP.
    /// </summary>
    public interface IPaymentProfileWebClient
    {
        Task<PaymentProfileModel> HandleAsync(PaymentProfileGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PaymentProfileModel> HandleAsync(PaymentProfileCommand<PaymentProfileCreateRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// This overload has no default for the token, so every call must pass one explicitly.
        /// </summary>
        Task<PagedResult<PaymentProfileModel>> HandleAsync(PaymentProfileGetAllQuery query, CancellationToken cancellationToken);

        Task<PagedResult<PaymentProfileWithDetailsModel>> HandleAsync(PaymentProfileGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Remove returns a bare Task, so no model comes back.
        /// </summary>
        Task HandleAsync(PaymentProfileCommand<PaymentProfileRemoveRequest> command, CancellationToken cancellationToken = default);
    }
}
