/*
 * Answers program-level monthly scan count queries by checking ids, calling the reader and
 * reshaping its pages. With Paged false, the get-all method walks the reader's continuation tokens
 * into one combined result. The date-filter and Excel methods both build on that unpaged path,
 * while the latest query asks the reader directly for a one-item page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bratalor.SessionCounter.Domain.Common;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Infrastructure;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;

public class MonthlyScanCountQueryHandler : IMonthlyScanCountQueryHandler
{
    private readonly IMonthlyScanCountReader monthlyScanCountReader;
    private readonly IMonthlyScanCountExcelWriter monthlyScanCountExcelWriter;

    public MonthlyScanCountQueryHandler(
        IMonthlyScanCountReader monthlyScanCountReader, 
        IMonthlyScanCountExcelWriter monthlyScanCountExcelWriter)
    {
        this.monthlyScanCountReader = monthlyScanCountReader;
        this.monthlyScanCountExcelWriter = monthlyScanCountExcelWriter;
    }

    /// <summary>
    /// Checks the program id and record id with RequiredStringValidator before handing the query to
    /// the reader unchanged.
    /// </summary>
    public async Task<MonthlyScanCountModel> HandleAsync(MonthlyScanCountGetByIdQuery query)
    {
        RequiredStringValidator.Validate(query.ProgramId, nameof(query.ProgramId));
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        return await this.monthlyScanCountReader.HandleAsync(query) 
            .ConfigureAwait(false);
    }

    public async Task<PagedResult<MonthlyScanCountModel>> HandleAsync(MonthlyScanCountGetAllQuery query)
    {
        RequiredStringValidator.Validate(query.ProgramId, nameof(query.ProgramId));

        // Starts with a null token and repeats until the reader returns a null token; tokens A, B,
        // then null mean three reads with items joined in order. The caller's PageParameters are
        // not forwarded, and the combined result carries no token.
        if (!query.Paged)
        {
            string continuationToken = null;

            var items = new List<MonthlyScanCountModel>();
            do
            {
                var response = await this.monthlyScanCountReader.HandleAsync(new MonthlyScanCountGetAllQuery
                {
                    ProgramId = query.ProgramId,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                    }
                }).ConfigureAwait(false);

                continuationToken = response.ContinuationToken;
                items.AddRange(response.Items);
            } while (continuationToken != null);

            return new PagedResult<MonthlyScanCountModel>
            {
                Items = items,
                ContinuationToken = null
            };

        }

        // Paged queries reach the reader unchanged, page parameters included.
        return await this.monthlyScanCountReader.HandleAsync(query)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Filters the program's counts to an inclusive month range; a missing bound leaves that side
    /// open, and with neither bound all months are returned unfiltered.
    /// </summary>
    public async Task<IEnumerable<MonthlyScanCountModel>> HandleAsync(MonthlyScanCountGetAllWithDateFiltersQuery query)
    {
        // Loads all of the program's records unpaged, so the month filter runs in memory.
        var monthlyScanCounts = (await HandleAsync(new MonthlyScanCountGetAllQuery
        {
            Paged = false,
            ProgramId = query.ProgramId
        }).ConfigureAwait(false)).Items;

        if (!query.StartMonthStartDate.HasValue && !query.EndMonthStartDate.HasValue) return monthlyScanCounts;

        // Each given date is turned into a month number with the same function that the record ids
        // are compared against; a missing one leaves that side of the range open.
        var startMonthId = query.StartMonthStartDate?.GetMonthNumberSince2008() ?? int.MinValue;
        var endMonthId = query.EndMonthStartDate?.GetMonthNumberSince2008() ?? int.MaxValue;

        // The filter is lazy: Ids are parsed when the caller enumerates, and a non-numeric Id
        // throws then. If the start maps to 120 and the end to 125, ids 120 through 125 are kept,
        // with both ends included.
        return monthlyScanCounts.Where(i => int.Parse(i.Id) >= startMonthId && int.Parse(i.Id) <= endMonthId);
    }

    public async Task<MonthlyScanCountModel> HandleAsync(MonthlyScanCountGetLatestQuery query)
    {
        // Skips this class's get-all method and its id checks. The reader gets a single-item page
        // request, and null comes back when the page is empty or its items are null.
        var result = (await this.monthlyScanCountReader.HandleAsync(new MonthlyScanCountGetAllQuery
        {
            ProgramId = query.ProgramId,
            PageParameters = new PageParametersModel
            {
                MaxItemCount = 1
            }
        }).ConfigureAwait(false)).Items;

        return result?.FirstOrDefault();
    }

    public async Task<byte[]> HandleAsync(MonthlyScanCountGetExcelFileQuery query)
    {
        var results = (await HandleAsync(new MonthlyScanCountGetAllQuery
        {
            ProgramId = query.ProgramId,
            Paged = false
        }).ConfigureAwait(false)).Items;

        // The writer receives only the records, with no program id, and returns the file bytes
        // synchronously.
        return monthlyScanCountExcelWriter.GetFileAsBytes(results);
    }
}
