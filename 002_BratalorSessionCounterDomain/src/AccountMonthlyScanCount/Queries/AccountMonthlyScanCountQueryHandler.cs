/*
 * Answers account-scoped scan count queries by checking ids, calling the reader and reshaping its
 * pages. The get-all method is the hub: with Paged false it follows the reader's continuation
 * tokens and gathers every page into one result. The date-filter and Excel methods build on that
 * unpaged path, while the latest query asks the reader directly for a one-item page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Infrastructure;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Models;
using Bratalor.SessionCounter.Domain.Common;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;

public class AccountMonthlyScanCountQueryHandler : IAccountMonthlyScanCountQueryHandler
{
    private readonly IAccountMonthlyScanCountReader accountMonthlyScanCountReader;
    private readonly IAccountMonthlyScanCountExcelWriter accountMonthlyScanCountExcelWriter;

    public AccountMonthlyScanCountQueryHandler(
        IAccountMonthlyScanCountReader accountMonthlyScanCountReader, 
        IAccountMonthlyScanCountExcelWriter accountMonthlyScanCountExcelWriter)
    {
        this.accountMonthlyScanCountReader = accountMonthlyScanCountReader;
        this.accountMonthlyScanCountExcelWriter = accountMonthlyScanCountExcelWriter;
    }

    /// <summary>
    /// Rejects a request missing any of the three ids through RequiredStringValidator, then returns
    /// the reader's result unchanged.
    /// </summary>
    public async Task<AccountMonthlyScanCountModel> HandleAsync(AccountMonthlyScanCountGetByIdQuery query)
    {
        RequiredStringValidator.Validate(query.ProgramId, nameof(query.ProgramId));
        RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        return await this.accountMonthlyScanCountReader.HandleAsync(query) 
            .ConfigureAwait(false);
    }

    public async Task<PagedResult<AccountMonthlyScanCountModel>> HandleAsync(AccountMonthlyScanCountGetAllQuery query)
    {
        RequiredStringValidator.Validate(query.ProgramId, nameof(query.ProgramId));
        RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

        // Unpaged reads start from a null token and repeat until the reader returns a null token.
        // For example, tokens A, B, then null mean three reads with all items joined in order. The
        // combined result carries a null token, so no further page is offered.
        if (!query.Paged)
        {
            string continuationToken = null;

            var items = new List<AccountMonthlyScanCountModel>();
            do
            {
                // Each page request carries only the ids and the current token, so the caller's
                // PageParameters are not forwarded in this branch.
                var response = await this.accountMonthlyScanCountReader.HandleAsync(new AccountMonthlyScanCountGetAllQuery
                {
                    ProgramId = query.ProgramId,
                    AccountId = query.AccountId,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                    }
                }).ConfigureAwait(false);

                continuationToken = response.ContinuationToken;
                items.AddRange(response.Items);
            } while (continuationToken != null);

            return new PagedResult<AccountMonthlyScanCountModel>
            {
                Items = items,
                ContinuationToken = null
            };

        }

        return await this.accountMonthlyScanCountReader.HandleAsync(query)
            .ConfigureAwait(false);
    }

    public async Task<IEnumerable<AccountMonthlyScanCountModel>> HandleAsync(AccountMonthlyScanCountGetAllWithDateFiltersQuery query)
    {
        // Loads every record for the account through the unpaged path, so the month filter runs in
        // memory.
        var accountMonthlyScanCounts = (await HandleAsync(new AccountMonthlyScanCountGetAllQuery
        {
            Paged = false,
            ProgramId = query.ProgramId,
            AccountId = query.AccountId
        }).ConfigureAwait(false)).Items;

        // If both bounds are missing, no filter is applied; a missing one leaves that side open.
        if (!query.StartMonthStartDate.HasValue && !query.EndMonthStartDate.HasValue) return accountMonthlyScanCounts;

        // A missing bound becomes int.MinValue or int.MaxValue, so that side admits every id. For
        // example, if the start maps to 120 and no end is given, ids from 120 up are kept.
        var startMonthId = query.StartMonthStartDate?.GetMonthNumberSince2008() ?? int.MinValue;
        var endMonthId = query.EndMonthStartDate?.GetMonthNumberSince2008() ?? int.MaxValue;

        // The Where is lazy: each Id goes through int.Parse only when the caller enumerates, and a
        // non-numeric Id throws at that point.
        return accountMonthlyScanCounts?.Where(i => int.Parse(i.Id) >= startMonthId && int.Parse(i.Id) <= endMonthId);
    }

    public async Task<AccountMonthlyScanCountModel> HandleAsync(AccountMonthlyScanCountGetLatestQuery query)
    {
        // Skips this class's get-all method and its id checks. The reader is asked for at most one
        // item, and null is returned when the page is empty or its items are null.
        var result = (await this.accountMonthlyScanCountReader.HandleAsync(new AccountMonthlyScanCountGetAllQuery
        {
            ProgramId = query.ProgramId,
            AccountId = query.AccountId,
            PageParameters = new PageParametersModel
            {
                MaxItemCount = 1
            }
        }).ConfigureAwait(false)).Items;

        return result?.FirstOrDefault();
    }

    public async Task<byte[]> HandleAsync(AccountMonthlyScanCountGetExcelFileQuery query)
    {
        var results = (await HandleAsync(new AccountMonthlyScanCountGetAllQuery
        {
            ProgramId = query.ProgramId,
            AccountId = query.AccountId,
            Paged = false
        }).ConfigureAwait(false)).Items;

        // Passes every record, plus the account and program ids, to the writer, which returns the
        // file bytes synchronously.
        return accountMonthlyScanCountExcelWriter.GetFileAsBytes(results, query.AccountId, query.ProgramId);
    }
}
