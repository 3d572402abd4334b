/*
 * Finds registrations to credit and drives referral bonus imports for them, keeping its place
 * between runs by date. Create reads the last run's progress date, or failing that its input
 * start, and opens a new run over the window from there to now. Process pages through that window,
 * imports each registration in LastModifiedDate order through ImportAsync, and reports counters
 * plus the last date handled. That date is what the next create reads, so each run picks up where
 * the previous pass stopped. Rewind and terminate pass straight to the repository.
 */
using System.Diagnostics;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonus;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Queries;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Queries;
using Bratalor.Central.Cloud.Domain.Registration.Models;
using Bratalor.Central.Cloud.Domain.Registration.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Commands;

/// <summary>
/// Starts, rewinds, terminates and runs referral bonus orchestrations. A run walks the completed registrations that
/// name a referring customer, modified since the last run, oldest change first within a one-minute budget, and
/// imports the referral bonus of each (a new import, or a rerun of one not completed).
/// </summary>
public class ReferralBonusOrchestrationCommandHandler : IReferralBonusOrchestrationCommandHandler
{
    private readonly IReferralBonusOrchestrationRepository repository;
    /// <summary>
    /// Used only to find the last run when a new one is created.
    /// </summary>
    private readonly IReferralBonusOrchestrationQueryHandler orchestrationQueryHandler;
    private readonly IRegistrationQueryHandler registrationQueryHandler;
    /// <summary>
    /// The import query handler tells whether a registration already has an import, and the import
    /// command handler creates or reruns it.
    /// </summary>
    private readonly IReferralBonusImportCommandHandler referralBonusImportCommandHandler;
    private readonly IReferralBonusImportQueryHandler referralBonusImportQueryHandler;

    public ReferralBonusOrchestrationCommandHandler(IReferralBonusOrchestrationRepository repository, IReferralBonusOrchestrationQueryHandler orchestrationQueryHandler,
        IRegistrationQueryHandler registrationQueryHandler, IReferralBonusImportCommandHandler referralBonusImportCommandHandler, IReferralBonusImportQueryHandler referralBonusImportQueryHandler)
    {
        this.repository = repository;
        this.orchestrationQueryHandler = orchestrationQueryHandler;
        this.registrationQueryHandler = registrationQueryHandler;
        this.referralBonusImportCommandHandler = referralBonusImportCommandHandler;
        this.referralBonusImportQueryHandler = referralBonusImportQueryHandler;
    }

    /// <summary>Checks what changed from where the last run got to (or from the start) until now.</summary>
    public async Task<ReferralBonusOrchestrationModel> HandleAsync(ReferralBonusOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default)
    {
        // Stays null when no earlier run exists, which leaves the new run with no lower bound.
        DateTime? checkOnOrAfter;
        try
        {
            var last = await orchestrationQueryHandler.HandleAsync(new OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false);
            // The last run's progress date is preferred over where that run started, so a run that
            // stopped with HasMore is continued rather than repeated. If neither value is set, the
            // bound stays null.
            checkOnOrAfter = last.Progress?.LastCheckedLastModifiedDate ?? last.Input?.CheckOnOrAfter;
        }
        catch (ObjectNotFoundException)
        {
            // ObjectNotFoundException here means no run has been recorded yet.
            checkOnOrAfter = null;
        }

        // CheckBefore is fixed to the current UTC time, so registrations changed after this moment
        // wait for a later run.
        return await repository.CreateAsync(new ReferralBonusOrchestrationInputModel { CheckOnOrAfter = checkOnOrAfter, CheckBefore = DateTime.UtcNow }, cancellationToken).ConfigureAwait(false);
    }

    public Task<ReferralBonusOrchestrationModel> HandleAsync(ReferralBonusOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default) =>
        repository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken);

    public Task<ReferralBonusOrchestrationModel> HandleAsync(ReferralBonusOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default) =>
        repository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken);

    public async Task<ReferralBonusOrchestrationProcessResultModel> HandleAsync(ReferralBonusOrchestrationCommand<ReferralBonusOrchestrationProcessRequest> command, CancellationToken cancellationToken = default)
    {
        // A missing request or input fails before any registration is read.
        var input = command.Request?.Input ?? throw new ArgumentNullException(nameof(command.Request.Input));
        // Progress starts at CheckOnOrAfter, so a pass that handles nothing reports the same
        // start, and the next run reads the same window again.
        var result = new ReferralBonusOrchestrationProcessResultModel { LastCheckedLastModifiedDate = input.CheckOnOrAfter };
        var stopwatch = Stopwatch.StartNew();

        // All pages, 100 at a time, are loaded before any import runs, so the sort below covers
        // the whole window and not just one page.
        var registrations = new List<RegistrationModel>();
        string? continuationToken = null;
        do
        {
            var page = await registrationQueryHandler.HandleAsync(new RegistrationGetAllQuery
            {
                HasReferralCustomerId = true,
                ProcessInfoStatus = ProcessStatusEnum.Completed,
                ModifiedOnOrAfter = input.CheckOnOrAfter,
                ModifiedBefore = input.CheckBefore,
                PageParameters = new PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 100 },
            }, cancellationToken).ConfigureAwait(false);
            // A page with null Items adds nothing, but its token is still followed.
            registrations.AddRange(page.Items ?? Enumerable.Empty<RegistrationModel>());
            continuationToken = page.ContinuationToken;
        }
        while (continuationToken != null);

        // Oldest change first means that stopping at any point leaves LastCheckedLastModifiedDate
        // as the newest date handled so far.
        foreach (var registration in registrations.OrderBy(r => r.AggregateInfo.LastModifiedDate))
        {
            // The run stops only once progress has moved past the start date.
            if (stopwatch.Elapsed > TimeSpan.FromMinutes(1) && result.LastCheckedLastModifiedDate != input.CheckOnOrAfter)
            {
                // The budget is checked before each import, so the last import can run past the
                // minute. Requiring progress keeps the next run from getting the same start and
                // repeating without moving forward. That run starts on or after the last date
                // handled, where a registration already Running or Completed counts as skipped.
                result.HasMore = true;
                return result;
            }

            await ImportAsync(registration, result, cancellationToken).ConfigureAwait(false);
            // Progress moves even when the import was skipped or ended in error, so earlier
            // registrations fall outside the next run's window unless they are modified again.
            result.LastCheckedLastModifiedDate = registration.AggregateInfo.LastModifiedDate;
        }

        // Reaching the end means every registration in the window was visited, and HasMore stays
        // false.
        return result;
    }

    private async Task ImportAsync(RegistrationModel registration, ReferralBonusOrchestrationProcessResultModel result, CancellationToken cancellationToken)
    {
        // The customer credited is the one in the registration's referral. The registered customer
        // and the registration go into Referral, and the type here is always LucidPurchase.
        var request = new ReferralBonusImportCreateRequest
        {
            CustomerId = registration.Referral.CustomerId,
            Referral = new ReferralBonusReferralModel { CustomerId = registration.ProcessInfo?.CustomerId, RegistrationId = registration.Id },
            Type = ReferralBonusTypeEnum.LucidPurchase,
        };
        ReferralBonusImportModel? import;
        // Looks up the import under the id that ReferralBonusIdCalculator derives from the same
        // customer, referral and type, so a registration seen again finds its earlier import.
        try
        {
            import = await referralBonusImportQueryHandler.HandleAsync(new ReferralBonusImportGetByIdQuery { Id = ReferralBonusIdCalculator.CalculateId(request.CustomerId, request.Referral, request.Type) }, cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            import = null;
        }

        // An import that is already Running or Completed is left alone and counted as skipped. Any
        // other status falls through to a rerun.
        if (import != null && (import.Status == ProcessStatusEnum.Running || import.Status == ProcessStatusEnum.Completed))
        {
            result.SkippedCount++;
            return;
        }

        // With no import, a new one is created with a fresh identifier. An existing import is
        // rerun under its id and ETag.
        try
        {
            import = import == null
                ? await referralBonusImportCommandHandler.HandleAsync(new ReferralBonusImportCommand<ReferralBonusImportCreateRequest>(new ReferralBonusImportIdentifier(), request), cancellationToken).ConfigureAwait(false)
                : await referralBonusImportCommandHandler.HandleAsync(new ReferralBonusImportCommand<ReferralBonusImportRerunRequest>(new ReferralBonusImportIdentifier(import.Id, import.ETag), new ReferralBonusImportRerunRequest()), cancellationToken).ConfigureAwait(false);
        }
        catch (OptimisticConcurrencyException)
        {
            // A concurrency conflict means another writer changed or created the import first. It
            // is counted as skipped, not as an error.
            result.SkippedCount++;
            return;
        }

        // Any status the create or rerun returns other than Completed counts as an error,
        // including one that is still running.
        if (import.Status == ProcessStatusEnum.Completed)
            result.CompletedCount++;
        else
            result.ErrorCount++;
    }
}
