/*
 * Records an account's counts for one period in two stores. It writes the month-keyed account
 * record first, using the command's Id as MonthId and the account id as Id, then the account-keyed
 * record with the command's keys unchanged. Each store goes through the same upsert loop: read by
 * id; insert a new aggregate if the record is absent; otherwise load it, Apply the request
 * (overwriting counts) and update. An ObjectAlreadyExistsException restarts the loop after half a
 * second, for at most five attempts. The two writes are separate, so if the second fails the first
 * stays written.
 */
using System;
using System.Threading.Tasks;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Aggregate;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands.Requests;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Infrastructure;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Models;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Commands;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Commands.Requests;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands
{
    public class AccountMonthlyScanCountCommandHandler : IAccountMonthlyScanCountCommandHandler
    {
        /// <summary>
        /// There is one reader and one repository per store. The readers only decide whether a
        /// record exists; the repositories do the insert, load and update.
        /// </summary>
        private readonly IAccountMonthlyScanCountRepository accountMonthlyScanCountRepository;
        private readonly MonthlyAccountScanCount.Infrastructure.IMonthlyAccountScanCountReader monthlyAccountScanCountReader;
        private readonly IAccountMonthlyScanCountReader accountMonthlyScanCountReader;
        private readonly MonthlyAccountScanCount.Infrastructure.IMonthlyAccountScanCountRepository monthlyAccountScanCountRepository;

        public AccountMonthlyScanCountCommandHandler(IAccountMonthlyScanCountRepository accountMonthlyScanCountRepository, MonthlyAccountScanCount.Infrastructure.IMonthlyAccountScanCountReader monthlyAccountScanCountReader, IAccountMonthlyScanCountReader accountMonthlyScanCountReader, MonthlyAccountScanCount.Infrastructure.IMonthlyAccountScanCountRepository monthlyAccountScanCountRepository)
        {
            this.accountMonthlyScanCountRepository = accountMonthlyScanCountRepository;
            this.monthlyAccountScanCountReader = monthlyAccountScanCountReader;
            this.accountMonthlyScanCountReader = accountMonthlyScanCountReader;
            this.monthlyAccountScanCountRepository = monthlyAccountScanCountRepository;
        }

        /// <summary>
        /// Only AccountId is checked up front. ProgramId and Id are checked by the aggregate
        /// setters on the insert paths, after earlier work may already be done.
        /// </summary>
        public async Task<AccountMonthlyScanCountModel> HandleAsync(AccountMonthlyScanCountCommand<AccountMonthlyScanCountCreateRequest> command)
        {
            RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");

            // The monthly write must finish first. Its returned model is discarded, so the caller
            // only ever receives the account record's model.
            await this.MonthlyAccountCountDbPopuplate(command).ConfigureAwait(false);

            return await this.AccountMonthlyCountDbPopulate(command).ConfigureAwait(false);
        }

        private async Task<MonthlyAccountScanCount.Models.MonthlyAccountScanCountModel> MonthlyAccountCountDbPopuplate(AccountMonthlyScanCountCommand<AccountMonthlyScanCountCreateRequest> command)
        {
            // The command's counts are copied field by field into the other namespace's request
            // type, because each aggregate accepts only its own request type. A new count field
            // must be added to this mapping and to the one below, or one store will silently keep
            // zero.
            var monthlyAccountCountCreateRequest = new MonthlyAccountScanCount.Commands.Requests.MonthlyAccountScanCountCreateRequest
            {
                ScanCount = command.Request.ScanCount,
                ClientCount = command.Request.ClientCount,
                TotalScanCount = command.Request.TotalScanCount,
                TotalClientCount = command.Request.TotalClientCount,
                EvoxScanCount = command.Request.EvoxScanCount,
                EliteScanCount = command.Request.EliteScanCount,
                SelectScanCount = command.Request.SelectScanCount,
                BalanceScanCount = command.Request.BalanceScanCount,
                CompassScanCount = command.Request.CompassScanCount,
                TotalEvoxScanCount = command.Request.TotalEvoxScanCount,
                TotalEliteScanCount = command.Request.TotalEliteScanCount,
                TotalSelectScanCount = command.Request.TotalSelectScanCount,
                TotalBalanceScanCount = command.Request.TotalBalanceScanCount,
                TotalCompassScanCount = command.Request.TotalCompassScanCount
            };

            // Only ObjectAlreadyExistsException increments this counter; any other exception
            // leaves the method at once.
            var insertTries = 0;
            while (true)
            {
                try
                {
                    MonthlyAccountScanCount.Models.MonthlyAccountScanCountModel monthlyAccountScanCountModel;
                    try
                    {
                        // The keys are remapped here: MonthId takes the command's Id and Id takes
                        // the AccountId, so this record is looked up by month first and account
                        // second.
                        monthlyAccountScanCountModel = await this.monthlyAccountScanCountReader.HandleAsync(
                            new MonthlyAccountScanCount.Queries.
                                MonthlyAccountScanCountGetByIdQuery { ProgramId = command.Identifier.ProgramId, MonthId = command.Identifier.Id, Id = command.Identifier.AccountId }).
                            ConfigureAwait(false);
                    }
                    catch (ObjectNotFoundException)
                    {
                        // A not-found exception is treated the same as a null result; both lead to
                        // the insert path.
                        monthlyAccountScanCountModel = null;
                    }

                    if (monthlyAccountScanCountModel == null)
                    {
                        var aggregate =
                            new MonthlyAccountScanCount.Aggregate.MonthlyAccountScanCountAggregate(
                                new
                                    MonthlyAccountScanCount.Commands.
                                    MonthlyAccountScanCountIdentifier
                                    { ProgramId = command.Identifier.ProgramId, MonthId = command.Identifier.Id, Id = command.Identifier.AccountId }, monthlyAccountCountCreateRequest);
                        // If another writer inserts the same key between the read and this call,
                        // an ObjectAlreadyExistsException is caught below. The loop then rereads,
                        // and the next pass takes the update path.
                        return await this.monthlyAccountScanCountRepository.InsertAsync(aggregate).
                            ConfigureAwait(false);
                    }

                    // The loaded wrapper, not a new aggregate, is handed to UpdateAsync, so
                    // whatever metadata LoadAsync attached travels with the update.
                    var monthlyAccountCountAggregateWithMetadata = await this.monthlyAccountScanCountRepository.LoadAsync(
                        new MonthlyAccountScanCount.Commands.
                            MonthlyAccountScanCountIdentifier
                        { ProgramId = command.Identifier.ProgramId, MonthId = command.Identifier.Id, Id = command.Identifier.AccountId }).ConfigureAwait(false);

                    // This overwrites the stored counts with this command's values rather than
                    // adding to them.
                    monthlyAccountCountAggregateWithMetadata.Aggregate.Apply(monthlyAccountCountCreateRequest);
                    return await this.monthlyAccountScanCountRepository.UpdateAsync(
                        monthlyAccountCountAggregateWithMetadata).ConfigureAwait(false);
                }
                catch (ObjectAlreadyExistsException)
                {
                    // Worked trace: failures 1 to 4 each wait 0.5 s and retry; failure 5 rethrows.
                    // That gives at most five attempts and about two seconds of waiting in total.
                    insertTries++;
                    if (insertTries >= 5)
                    {
                        // A bare throw rethrows the original exception with its stack trace, after
                        // the fifth conflict.
                        throw;
                    }

                    await Task.Delay(TimeSpan.FromSeconds(0.5)).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// This is the same upsert as the monthly step, but keyed by the command's ProgramId,
        /// AccountId and Id exactly as given.
        /// </summary>
        private async Task<AccountMonthlyScanCountModel> AccountMonthlyCountDbPopulate(AccountMonthlyScanCountCommand<AccountMonthlyScanCountCreateRequest> command)
        {
            // A new request is built from the command's fields, so the aggregate receives values
            // from an object separate from the command.
            var accountMonthlyCountCreateRequest = new AccountMonthlyScanCountCreateRequest
            {
                ScanCount = command.Request.ScanCount,
                ClientCount = command.Request.ClientCount,
                TotalScanCount = command.Request.TotalScanCount,
                TotalClientCount = command.Request.TotalClientCount,
                EvoxScanCount = command.Request.EvoxScanCount,
                EliteScanCount = command.Request.EliteScanCount,
                SelectScanCount = command.Request.SelectScanCount,
                BalanceScanCount = command.Request.BalanceScanCount,
                CompassScanCount = command.Request.CompassScanCount,
                TotalEvoxScanCount = command.Request.TotalEvoxScanCount,
                TotalEliteScanCount = command.Request.TotalEliteScanCount,
                TotalSelectScanCount = command.Request.TotalSelectScanCount,
                TotalBalanceScanCount = command.Request.TotalBalanceScanCount,
                TotalCompassScanCount = command.Request.TotalCompassScanCount
            };

            var insertTries = 0;
            while (true)
            {
                try
                {
                    AccountMonthlyScanCountModel monthlyAccountScanCountModel;
                    try
                    {
                        monthlyAccountScanCountModel = await this.accountMonthlyScanCountReader.HandleAsync(
                            new AccountMonthlyScanCountGetByIdQuery
                            {
                                ProgramId = command.Identifier.ProgramId,
                                AccountId = command.Identifier.AccountId,
                                Id = command.Identifier.Id,
                            }).ConfigureAwait(false);
                    }
                    catch (ObjectNotFoundException)
                    {
                        // As in the monthly step, not-found and null both lead to the insert path.
                        monthlyAccountScanCountModel = null;
                    }

                    if (monthlyAccountScanCountModel == null)
                    {
                        var aggregate = new AccountMonthlyScanCountAggregate(new AccountMonthlyScanCountIdentifier{ProgramId = command.Identifier.ProgramId,AccountId = command.Identifier.AccountId,Id = command.Identifier.Id} , accountMonthlyCountCreateRequest);
                        // On this path the aggregate constructor validates ProgramId and Id. By
                        // this point the monthly record has already been written.
                        return await this.accountMonthlyScanCountRepository.InsertAsync(aggregate).ConfigureAwait(false);
                    }

                    var accountMonthlyCountAggregateWithMetadata = await this.accountMonthlyScanCountRepository.LoadAsync(
                        new AccountMonthlyScanCountIdentifier
                        {
                            ProgramId = command.Identifier.ProgramId,
                            AccountId = command.Identifier.AccountId,
                            Id = command.Identifier.Id,
                        }).ConfigureAwait(false);

                    // Overwrites the loaded counts; the ids on the loaded aggregate stay as
                    // stored.
                    accountMonthlyCountAggregateWithMetadata.Aggregate.Apply(accountMonthlyCountCreateRequest);
                    return await this.accountMonthlyScanCountRepository.UpdateAsync(
                        accountMonthlyCountAggregateWithMetadata).ConfigureAwait(false);
                }
                catch (ObjectAlreadyExistsException)
                {
                    // The limit and delay are the same as in the monthly loop: at most five
                    // attempts, with four half-second waits between them.
                    insertTries++;
                    if (insertTries >= 5)
                    {
                        throw;
                    }

                    await Task.Delay(TimeSpan.FromSeconds(0.5)).ConfigureAwait(false);
                }
            }
        }
    }
}
