/*
 * File outputs for clients: an Excel export of a client list, and storage of client images under
 * the account's blob path.
 */
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Client.Commands;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using ClosedXML.Excel;
using ZettaVision.CloudCore.Domain.Models;

namespace Backend.Insights.Client;

/// <summary>One row per client, its plain columns.</summary>
public class ClientExcelWriter : IClientExcelWriter
{
    /// <summary>
    /// Builds the workbook in memory and returns the saved .xlsx bytes. An empty list still
    /// produces a sheet holding only the header row.
    /// </summary>
    public byte[] GetFileAsBytes(IEnumerable<ClientWithDetailsModel> accounts)
    {
        using var workbook = new XLWorkbook();
        // Only the Client part of each entry is written. The other details carried by
        // ClientWithDetailsModel never reach the file.
        ExcelTable.AddSheet(workbook, "Clients", accounts.Select(c => c.Client));
        return ExcelTable.ToBytes(workbook);
    }
}

public class ClientImageRepository : IClientImageRepository
{
    private readonly InsightsBlobs blobs;

    public ClientImageRepository(InsightsBlobs blobs)
    {
        this.blobs = blobs;
    }

    /// <summary>
    /// Images are keyed by account, then client, then a fresh Guid, for example
    /// accounts/7/clients/12/ followed by 32 hex digits. Uploads for one client therefore
    /// accumulate rather than replace each other.
    /// </summary>
    public Task<MasterAndHtmlImageModel> InsertAsync(ClientIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default) =>
        Task.FromResult(blobs.PutImage($"accounts/{identifier.AccountId}/clients/{identifier.Id}/{Guid.NewGuid():N}", InsightsBlobs.Read(fileStream.Stream), fileStream.ContentType));
}
