/*
 * Declares operations on payment plan imports: read one by id or a paged set, add a new import, or
 * rerun an existing one. Every member is a HandleAsync overload chosen by argument type and
 * returns the import model.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.PaymentPlanImport
{
    /// <summary>
    /// What PaymentPlanImportWebClient answers over HTTP.
    /// </summary>
    public interface IPaymentPlanImportWebClient
    {
        Task<PaymentPlanImportModel> HandleAsync(PaymentPlanImportGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<PaymentPlanImportModel>> HandleAsync(PaymentPlanImportGetAllQuery query, CancellationToken cancellationToken = default);

        Task<PaymentPlanImportModel> HandleAsync(PaymentPlanImportCommand<PaymentPlanImportAddRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Rerun has its own request type, so a call resolves to this overload and not the add
        /// overload, even though both commands share the same generic wrapper.
        /// </summary>
        Task<PaymentPlanImportModel> HandleAsync(PaymentPlanImportCommand<PaymentPlanImportRerunRequest> command, CancellationToken cancellationToken = default);
    }
}
