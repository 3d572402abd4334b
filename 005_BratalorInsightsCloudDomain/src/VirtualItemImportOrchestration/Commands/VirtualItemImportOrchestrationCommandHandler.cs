/*
 * Creating a run checks that an upload is present and, when it has a name, that the name ends in
 * .xlsx. It then stores the stream under a new file id and creates the run pointing at it. A
 * process step opens the stored file, lets the Excel reader turn it into rows, and looks up each
 * row's name before sending an import request to the virtual item handler. Rewind and terminate
 * pass straight to the run repository.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Migration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Commands;

/// <summary>
/// Imports virtual items from a spreadsheet: one item per row; a row whose name is already in use is skipped.
/// </summary>
public class VirtualItemImportOrchestrationCommandHandler : IVirtualItemImportOrchestrationCommandHandler
{
    private readonly IVirtualItemImportOrchestrationRepository virtualItemImportOrchestrationRepository;
    private readonly IVirtualItemImportOrchestrationFileRepository virtualItemImportOrchestrationFileRepository;
    private readonly IVirtualItemImportOrchestrationFileReader virtualItemImportOrchestrationFileReader;
    private readonly IVirtualItemImportOrchestrationExcelReader virtualItemImportOrchestrationExcelReader;
    private readonly IVirtualItemQueryHandler virtualItemQueryHandler;
    private readonly IVirtualItemCommandHandler virtualItemCommandHandler;

    public VirtualItemImportOrchestrationCommandHandler(
        IVirtualItemImportOrchestrationRepository virtualItemImportOrchestrationRepository,
        IVirtualItemImportOrchestrationFileRepository virtualItemImportOrchestrationFileRepository,
        IVirtualItemImportOrchestrationFileReader virtualItemImportOrchestrationFileReader,
        IVirtualItemImportOrchestrationExcelReader virtualItemImportOrchestrationExcelReader,
        IVirtualItemQueryHandler virtualItemQueryHandler,
        IVirtualItemCommandHandler virtualItemCommandHandler)
    {
        this.virtualItemImportOrchestrationRepository = virtualItemImportOrchestrationRepository;
        this.virtualItemImportOrchestrationFileRepository = virtualItemImportOrchestrationFileRepository;
        this.virtualItemImportOrchestrationFileReader = virtualItemImportOrchestrationFileReader;
        this.virtualItemImportOrchestrationExcelReader = virtualItemImportOrchestrationExcelReader;
        this.virtualItemQueryHandler = virtualItemQueryHandler;
        this.virtualItemCommandHandler = virtualItemCommandHandler;
    }

    public async Task<VirtualItemImportOrchestrationModel> HandleAsync(
        VirtualItemImportOrchestrationCommand<OrchestrationCreateRequest<VirtualItemImportOrchestrationCreateInputModel>> command,
        CancellationToken cancellationToken = default)
    {
        // Any null link from Request down to Stream throws, with "File" as the parameter name.
        if (command.Request?.Input?.File?.Stream == null) throw new ArgumentNullException(nameof(command.Request.Input.File));
        // A missing file name passes; the check ignores case, so "Items.XLSX" is accepted while
        // "items.xls" and "items.csv" throw.
        if (command.Request.Input.File.FileName != null && !command.Request.Input.File.FileName.ToLowerInvariant().EndsWith(".xlsx"))
        {
            throw new ArgumentException("File Name must end in .xlsx");
        }

        var input = new VirtualItemImportOrchestrationInputModel { FileId = GuidId.GetNewId() };
        // The stream is handed to the file repository as it is, and the run is created only after
        // the insert returns, so no run is created without a stored file.
        await virtualItemImportOrchestrationFileRepository.InsertAsync(input.FileId, command.Request.Input.File.Stream, cancellationToken).ConfigureAwait(false);
        return await virtualItemImportOrchestrationRepository.CreateAsync(input, cancellationToken).ConfigureAwait(false);
    }

    public async Task<VirtualItemImportOrchestrationModel> HandleAsync(
        VirtualItemImportOrchestrationCommand<OrchestrationRewindRequest> command,
        CancellationToken cancellationToken = default)
    {
        return await virtualItemImportOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
    }

    public async Task<VirtualItemImportOrchestrationModel> HandleAsync(
        VirtualItemImportOrchestrationCommand<OrchestrationTerminateRequest> command,
        CancellationToken cancellationToken = default)
    {
        return await virtualItemImportOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
    }

    public async Task<VirtualItemImportOrchestrationProgressModel> HandleAsync(
        VirtualItemImportOrchestrationCommand<VirtualItemImportOrchestrationProcessImportRequest> command,
        CancellationToken cancellationToken = default)
    {
        // A null Request or Input throws; the progress counts belong to this call only.
        var input = command.Request?.Input ?? throw new ArgumentNullException(nameof(command.Request.Input));
        var progress = new VirtualItemImportOrchestrationProgressModel();
        // The stored file is disposed when the method leaves, including when a row throws.
        using var file = await virtualItemImportOrchestrationFileReader.GetAsync(input.FileId, cancellationToken).ConfigureAwait(false);

        // Rows are handled one at a time in reader order; an exception on one row aborts the rest,
        // and items from earlier rows stay created.
        foreach (var row in virtualItemImportOrchestrationExcelReader.GetExcelModel(file))
        {
            RequiredStringValidator.Validate(row.Name, nameof(row.Name));
            // A row whose name is found is counted as Skipped, and nothing is written for it.
            if (await NameIsInUseAsync(row.Name, cancellationToken).ConfigureAwait(false))
            {
                progress.Skipped++;
                continue;
            }

            // Empty CollectionId and ImageUrl become null. Restrictions are built only from the
            // values present: Gender set, MinAge 18 and MaxAge null gives a gender restriction
            // plus an age restriction with minimum 18 and no maximum. Gender and both ages null
            // gives no restrictions at all.
            await virtualItemCommandHandler.HandleAsync(
                new VirtualItemCommand<VirtualItemImportRequest>(new VirtualItemIdentifier(), new VirtualItemImportRequest
                {
                    Name = row.Name,
                    Description = row.Description,
                    Signature = row.Signature,
                    LegacyId = row.LegacyId,
                    CollectionId = string.IsNullOrEmpty(row.CollectionId) ? null : row.CollectionId,
                    Image = string.IsNullOrEmpty(row.ImageUrl) ? null : new LegacyDistributorProductGraphicModel { FilePath = row.ImageUrl },
                    ClientRestrictions = row.Gender == null && row.MinAge == null && row.MaxAge == null ? null : new ClientRestrictionsModel
                    {
                        GenderRestriction = row.Gender,
                        AgeRestriction = row.MinAge == null && row.MaxAge == null ? null : new AgeRestrictionModel { MinimumAllowedAge = row.MinAge, MaximumAllowedAge = row.MaxAge },
                    },
                }),
                cancellationToken).ConfigureAwait(false);
            // Added counts rows sent to the item handler; together with Skipped it accounts for
            // every row handled when none throws.
            progress.Added++;
        }

        return progress;
    }

    /// <summary>
    /// Uses the by-name query as an existence test: a returned item means the name is in use,
    /// ObjectNotFoundException means it is free, and any other exception reaches the caller.
    /// </summary>
    private async Task<bool> NameIsInUseAsync(string name, CancellationToken cancellationToken)
    {
        try
        {
            await virtualItemQueryHandler.HandleAsync(new VirtualItemGetByNameQuery { Name = name }, cancellationToken).ConfigureAwait(false);
            return true;
        }
        catch (ObjectNotFoundException)
        {
            return false;
        }
    }
}
