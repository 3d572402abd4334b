/*
 * Wraps a payment plan import request, typed by T, together with its import identifier and an
 * optional user id, in an aggregate command.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands
{
    public class PaymentPlanImportCommand<T> : AggregateCommand<PaymentPlanImportIdentifier, T>
     where T : IPaymentPlanImportRequest
    {
        /// <summary>
        /// When userId is omitted it is null; all three arguments go unchanged to the base
        /// constructor.
        /// </summary>
        public PaymentPlanImportCommand(
        PaymentPlanImportIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId) { }
    }
}
