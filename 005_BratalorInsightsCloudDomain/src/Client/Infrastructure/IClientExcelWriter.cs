/*
 * Turns client-with-details models into the bytes of an Excel file, synchronously.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Infrastructure
{
    public interface IClientExcelWriter
    {
        byte[] GetFileAsBytes(IEnumerable<ClientWithDetailsModel> accounts);
    }
}
