/*
 * Reads per-account monthly scan counts from the session counter service: a single record by
 * program, account and id, a listing bounded by month start dates, and an Excel export returned as
 * raw bytes. Each HandleAsync overload passes the query fields to an inner client built in the
 * constructor and awaits it without resuming on the caller's context. Any exception, whether it
 * comes from transport or from a null query, is replaced by the result of the inherited domain
 * exception mapper. No overload takes a cancellation token, so none is passed to the inner client.
 */
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Bratalor.Central.WebClient.Domain;
using Bratalor.Central.WebClient.Domain.SessionCounterAccountMonthlyScanCount;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System.IO;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Exceptions;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Models;

namespace Bratalor.Central.WebClient.Infrastructure.SessionCounterAccountMonthlyScanCount
{
    public class SessionCounterAccountMonthlyScanCountWebClient : BaseWebClient, ISessionCounterAccountMonthlyScanCountWebClient
    {
        private SessionCounterAccountMonthlyScanCountsClient autoWebClient;

        public SessionCounterAccountMonthlyScanCountWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new SessionCounterAccountMonthlyScanCountsClient(httpClient);
            // Enum values in request and response bodies are serialized by name rather than by
            // number.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<AccountMonthlyScanCountModel> HandleAsync(AccountMonthlyScanCountGetByIdQuery query)
        {
            try
            {
                // All three identifiers are read without null checks, so a null query throws here
                // and is mapped.
                var result = await this.autoWebClient.GetByIdAsync(query.ProgramId, query.AccountId, query.Id).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
        public async Task<IEnumerable<AccountMonthlyScanCountModel>> HandleAsync(AccountMonthlyScanCountGetAllWithDateFiltersQuery query)
        {
            try
            {
                // Null-conditional access means a null query sends null for program, account and
                // both month bounds instead of throwing.
                var result = await this.autoWebClient.GetAllAsync(query?.ProgramId, query?.AccountId, query?.StartMonthStartDate, query?.EndMonthStartDate).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
        public async Task<byte[]> HandleAsync(AccountMonthlyScanCountGetExcelFileQuery query)
        {
            try
            {
                // Unlike the listing, the export requires a non-null query; a null one fails
                // inside the try.
                var result = await this.autoWebClient.GetExcelFileAsync(query.ProgramId, query.AccountId).ConfigureAwait(false);
                // The whole workbook is copied from the response stream into one array, so the
                // file sits in memory in full before it is returned.
                return StreamToByteArrayConverter.Convert(result.Stream);
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
    }
}
