/*
 * Turns invoice import orchestration commands into stored runs and drives the per-invoice import
 * handler. Create picks a run's starting date from the last run. Process runs one pass, over
 * either the named invoices or billing invoices sorted by created date, and returns counts, a
 * resume point and HasMore. ImportAsync decides for each invoice whether to add, rerun or skip its
 * import. Rewind and Terminate go straight to the repository.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Queries;
using Bratalor.Chargify.Domain.Common.Models;
using Bratalor.Chargify.Domain.Invoice.Models;
using Bratalor.Chargify.Domain.Invoice.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Commands;

/// <summary>
/// Starts, rewinds, terminates and runs invoice NetSuite import orchestrations. A run imports the invoices it was
/// given, or else walks the billing invoices from where the last run stopped, oldest first within a one-minute
/// budget, adding an import for each new invoice and rerunning one whose invoice changed since.
/// </summary>
public class InvoiceNetSuiteImportOrchestrationCommandHandler(
        IInvoiceNetSuiteImportOrchestrationRepository invoiceNetSuiteImportOrchestrationRepository,
        IInvoiceNetSuiteImportOrchestrationQueryHandler invoiceNetSuiteImportOrchestrationQueryHandler,
        IInvoiceNetSuiteImportQueryHandler invoiceNetSuiteImportQueryHandler,
        IInvoiceNetSuiteImportCommandHandler invoiceNetSuiteImportCommandHandler,
        Chargify.Domain.Invoice.IInvoiceWebClient invoiceWebClient)
    : IInvoiceNetSuiteImportOrchestrationCommandHandler
{
    public async Task<InvoiceNetSuiteImportOrchestrationModel?> HandleAsync(InvoiceNetSuiteImportOrchestrationCommand<OrchestrationCreateRequest<InvoiceNetSuiteImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
    {
        // A missing input counts as default options: not full and no named invoices, so the run
        // resumes from the last run.
        command.Request.Input ??= new InvoiceNetSuiteImportOrchestrationCreateInputModel();

        DateTime? checkOnOrAfter = null;

        // A full run, or one for named invoices, does not resume from the last run.
        if (!command.Request.Input.Full && command.Request.Input.InvoiceIdsToImport?.Any() != true)
        {
            try
            {
                // The start is the last run's recorded progress, or else the date that run itself
                // started from. When no run exists, the catch leaves null and Process passes no
                // start date.
                var last = await invoiceNetSuiteImportOrchestrationQueryHandler.HandleAsync(new OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false);
                checkOnOrAfter = last.Progress?.LastCheckedLastModifiedDate ?? last.Input?.CheckOnOrAfter;
            }
            catch (ObjectNotFoundException)
            {
            }
        }

        // When no ids are named, an empty list is stored rather than null.
        var input = new InvoiceNetSuiteImportOrchestrationInputModel
        {
            CheckOnOrAfter = checkOnOrAfter,
            InvoiceIdsToImport = command.Request.Input.InvoiceIdsToImport ?? new List<string>()
        };

        return await invoiceNetSuiteImportOrchestrationRepository.CreateAsync(input, cancellationToken).ConfigureAwait(false);
    }

    public async Task<InvoiceNetSuiteImportOrchestrationModel?> HandleAsync(InvoiceNetSuiteImportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default) =>
        await invoiceNetSuiteImportOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);

    public async Task<InvoiceNetSuiteImportOrchestrationModel?> HandleAsync(InvoiceNetSuiteImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default) =>
        await invoiceNetSuiteImportOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);

    public async Task<InvoiceNetSuiteImportOrchestrationProcessResultModel> HandleAsync(InvoiceNetSuiteImportOrchestrationCommand<InvoiceNetSuiteImportOrchestrationProcessRequest> command, CancellationToken cancellationToken = default)
    {
        var input = command.Request.Input;
        var processResult = new InvoiceNetSuiteImportOrchestrationProcessResultModel();

        // Named invoices are all imported in this single pass, with no time budget and no resume
        // point.
        if (input.InvoiceIdsToImport?.Any() == true)
        {
            foreach (var invoiceId in input.InvoiceIdsToImport)
            {
                var invoice = await invoiceWebClient.HandleAsync(new InvoiceGetByIdQuery { Uid = invoiceId }, cancellationToken).ConfigureAwait(false);
                await ImportAsync(invoice, processResult, cancellationToken).ConfigureAwait(false);
            }

            return processResult;
        }

        var stopwatch = Stopwatch.StartNew();
        string? continuationToken = null;

        while (true)
        {
            // Example: 250 invoices are read as pages of 100, 100 and 50, following the
            // continuation token until none comes back.
            var results = await invoiceWebClient.HandleAsync(new InvoiceGetAllQuery
            {
                StartDate = input.CheckOnOrAfter,
                DateField = InvoiceDateFieldEnum.CreatedAt,
                Sort = SortEnum.ASC,
                PageParameters = new PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 100 }
            }, cancellationToken).ConfigureAwait(false);

            foreach (var invoice in results.Items ?? Enumerable.Empty<InvoiceModel>())
            {
                // The budget is checked before each invoice; the rest is left for another pass.
                if (stopwatch.Elapsed > TimeSpan.FromMinutes(1))
                {
                    // The returned LastCheckedLastModifiedDate is where a later Create resumes,
                    // once it reads the value back from the run's progress.
                    processResult.HasMore = true;
                    return processResult;
                }

                await ImportAsync(invoice, processResult, cancellationToken).ConfigureAwait(false);
                // This holds the created date because the walk is filtered and ordered by
                // CreatedAt.
                processResult.LastCheckedLastModifiedDate = invoice.CreatedAt;
            }

            if (results.ContinuationToken == null)
            {
                return processResult;
            }

            continuationToken = results.ContinuationToken;
        }
    }

    /// <summary>
    /// A new invoice gets an import; a finished import whose invoice has not changed since, or a running one, is
    /// skipped; any other is rerun. Only a Completed import counts as completed.
    /// </summary>
    private async Task ImportAsync(InvoiceModel invoice, InvoiceNetSuiteImportOrchestrationProcessResultModel processResult, CancellationToken cancellationToken)
    {
        InvoiceNetSuiteImportModel? import;
        try
        {
            import = await invoiceNetSuiteImportQueryHandler.HandleAsync(new InvoiceNetSuiteImportGetByIdQuery { Id = invoice.Uid }, cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            import = null;
        }

        // Example: a Completed import stamped 10:00 is skipped for an invoice updated at 09:30 and
        // rerun for one updated at 10:05. An import in any status other than Running or Completed
        // is always rerun.
        if (import != null && (import.Status == ProcessStatusEnum.Running || (import.Status == ProcessStatusEnum.Completed && import.InvoiceLastModifiedDate >= invoice.UpdatedAt)))
        {
            processResult.SkippedCount++;
            return;
        }

        try
        {
            import = import == null
                ? await invoiceNetSuiteImportCommandHandler.HandleAsync(new InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportAddRequest>(new InvoiceNetSuiteImportIdentifier(invoice.Uid), new InvoiceNetSuiteImportAddRequest()), cancellationToken).ConfigureAwait(false)
                : await invoiceNetSuiteImportCommandHandler.HandleAsync(new InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportRerunRequest>(new InvoiceNetSuiteImportIdentifier(import.Id, import.ETag), new InvoiceNetSuiteImportRerunRequest()), cancellationToken).ConfigureAwait(false);
        }
        catch (OptimisticConcurrencyException)
        {
            // Changed since it was read: another run has it.
            processResult.SkippedCount++;
            return;
        }

        // The import handler stores failures instead of throwing, so a failed import arrives here
        // with a status other than Completed and counts as an error. A null result also counts as
        // an error.
        if (import?.Status == ProcessStatusEnum.Completed)
        {
            processResult.CompletedCount++;
        }
        else
        {
            processResult.ErrorCount++;
        }
    }
}
