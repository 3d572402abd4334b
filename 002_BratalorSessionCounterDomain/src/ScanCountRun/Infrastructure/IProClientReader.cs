/*
 * Fetches client responses for one clinic id, either all of them or limited to a created-date
 * window. It has the same shape as the account-based client reader, but uses this namespace's
 * response type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bratalor.Pro.WebClient.Domain.Client;
using Bratalor.Pro.WebClient.Domain.Client.Models;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure
{
    public interface IProClientReader
    {
        Task<IEnumerable<ClientResponse>> GetAllProClientsAsync(string proClinicId);
        Task<IEnumerable<ClientResponse>> GetAllProClientsAsync(string proClinicId, DateTime createdStartDate, DateTime createdEndDate);
    }
}
