/*
 * Fetches client responses for one account id, either all of them or only those within a
 * created-date window. The two overloads differ only by that window.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bratalor.Compass.WebClient.Domain.Client;
using Bratalor.Compass.WebClient.Domain.Client.Models;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure
{
    public interface ICompassClientReader
    {
        Task<IEnumerable<ClientResponse>> GetAllCompassClientsAsync(string compassAccountId);
        Task<IEnumerable<ClientResponse>> GetAllCompassClientsAsync(string compassAccountId, DateTime createdStartDate, DateTime createdEndDate);
    }
}
