/*
 * Reads program-wide monthly scan counts from the session counter service: a single record by
 * program and id, a listing bounded by month start dates, and an Excel export returned as bytes.
 * Each HandleAsync overload hands its query fields to one inner client built in the constructor,
 * awaits it without resuming on the caller's context, and returns the payload. Every exception,
 * including a null reference from a missing query, is replaced by what the inherited domain
 * exception mapper returns. None of the calls take a cancellation token.
 */
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Bratalor.Central.WebClient.Domain;
using Bratalor.Central.WebClient.Domain.SessionCounterMonthlyScanCount;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System.IO;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Exceptions;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Models;

namespace Bratalor.Central.WebClient.Infrastructure.SessionCounterMonthlyScanCount
{
    public class SessionCounterMonthlyScanCountWebClient : BaseWebClient, ISessionCounterMonthlyScanCountWebClient
    {
        private SessionCounterMonthlyScanCountsClient autoWebClient;

        public SessionCounterMonthlyScanCountWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new SessionCounterMonthlyScanCountsClient(httpClient);
            // Enums go over the wire as their names because of this converter.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<MonthlyScanCountModel> HandleAsync(MonthlyScanCountGetByIdQuery query)
        {
            try
            {
                // Dereferences the query directly; a null query surfaces as a mapped exception,
                // not a bare null reference.
                var result = await this.autoWebClient.GetByIdAsync(query.ProgramId, query.Id).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
        public async Task<IEnumerable<MonthlyScanCountModel>> HandleAsync(MonthlyScanCountGetAllWithDateFiltersQuery query)
        {
            try
            {
                // With a null query, null is sent for the program and both month bounds instead of
                // failing.
                var result = await this.autoWebClient.GetAllAsync(query?.ProgramId, query?.StartMonthStartDate, query?.EndMonthStartDate).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
        public async Task<byte[]> HandleAsync(MonthlyScanCountGetExcelFileQuery query)
        {
            try
            {
                var result = await this.autoWebClient.GetExcelFileAsync(query.ProgramId).ConfigureAwait(false);
                // The response stream is read fully into a byte array, so the entire export is
                // buffered in memory.
                return StreamToByteArrayConverter.Convert(result.Stream);
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
    }
}
