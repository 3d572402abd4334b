/*
 * Reads payment plan imports through the injected reader, either one by id or a paged list, and
 * runs each returned model through PaymentPlanImportPropertyCalculator before handing it back, so
 * callers get models with calculated properties added.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.CalculatedProperties;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Queries;

public class PaymentPlanImportQueryHandler : IPaymentPlanImportQueryHandler
{
    private readonly IPaymentPlanImportReader reader;

    public PaymentPlanImportQueryHandler(IPaymentPlanImportReader reader)
    {
        this.reader = reader;
    }

    public async Task<PaymentPlanImportModel> HandleAsync(PaymentPlanImportGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        // ConfigureAwait(false) lets the rest of the method resume without the caller's
        // synchronization context.
        PaymentPlanImportModel item = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        // The calculator is called with no return value used, so the same item object that was
        // read is the one returned.
        PaymentPlanImportPropertyCalculator.AddProperties(item);
        return item;
    }

    public async Task<PagedResult<PaymentPlanImportModel>> HandleAsync(PaymentPlanImportGetAllQuery query, CancellationToken cancellationToken = default)
    {
        PagedResult<PaymentPlanImportModel> items = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        // A null or empty page skips the loop and is returned as the reader produced it.
        if (items.Items != null && items.Items.Any())
        {
            foreach (PaymentPlanImportModel item in items.Items)
            {
                PaymentPlanImportPropertyCalculator.AddProperties(item);
            }
        }
        return items;
    }
}
