/*
 * Turns program-level and account-level monthly scan counts into xlsx bytes with ClosedXML. Both
 * writers flatten each model into a month id plus fourteen counts in a fixed order and pass these
 * rows to ScanCountWorkbook.Write. Write lays out an optional title line, a bold header row, and
 * one row per month, sorted oldest first.
 */
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Models;
using Bratalor.SessionCounter.Domain.Common;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Infrastructure;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Models;
using ClosedXML.Excel;

namespace Backend.SessionCounter;

/// <summary>A program's monthly counts as a workbook: one row a month, oldest first.</summary>
public class MonthlyScanCountExcelWriter : IMonthlyScanCountExcelWriter
{
    /// <summary>
    /// The order of the counts here must match Headers after "Month". Reordering one list without
    /// the other mislabels the columns.
    /// </summary>
    public byte[] GetFileAsBytes(IEnumerable<MonthlyScanCountModel> monthlyScanCounts) =>
        ScanCountWorkbook.Write("Monthly Scan Counts", null, monthlyScanCounts.Select(m => (m.Id, new[]
        {
            m.ScanCount, m.ClientCount, m.TotalScanCount, m.TotalClientCount, m.EvoxScanCount, m.EliteScanCount, m.SelectScanCount,
            m.BalanceScanCount, m.CompassScanCount, m.TotalEvoxScanCount, m.TotalEliteScanCount, m.TotalSelectScanCount,
            m.TotalBalanceScanCount, m.TotalCompassScanCount,
        })));
}

/// <summary>One account's monthly counts as a workbook, under a line naming the program and account.</summary>
public class AccountMonthlyScanCountExcelWriter : IAccountMonthlyScanCountExcelWriter
{
    /// <summary>
    /// The title interpolates the ids as given, so a null id shows as an empty gap in the text.
    /// </summary>
    public byte[] GetFileAsBytes(IEnumerable<AccountMonthlyScanCountModel> monthlyScanCounts, string accountId, string programId) =>
        ScanCountWorkbook.Write("Account Monthly Scan Counts", $"Program {programId}, account {accountId}", monthlyScanCounts.Select(m => (m.Id, new[]
        {
            m.ScanCount, m.ClientCount, m.TotalScanCount, m.TotalClientCount, m.EvoxScanCount, m.EliteScanCount, m.SelectScanCount,
            m.BalanceScanCount, m.CompassScanCount, m.TotalEvoxScanCount, m.TotalEliteScanCount, m.TotalSelectScanCount,
            m.TotalBalanceScanCount, m.TotalCompassScanCount,
        })));
}

internal static class ScanCountWorkbook
{
    /// <summary>
    /// Fifteen headers: the month column plus one for each of the fourteen counts the writers pass.
    /// </summary>
    private static readonly string[] Headers =
    {
        "Month", "Scans", "Clients", "Total Scans", "Total Clients", "Evox", "Elite", "Select", "Balance", "Compass",
        "Total Evox", "Total Elite", "Total Select", "Total Balance", "Total Compass",
    };

    public static byte[] Write(string sheetName, string title, IEnumerable<(string MonthId, int[] Counts)> rows)
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.Worksheets.Add(sheetName);
        // Rows are 1-based. With a title, the headers land on row 2; without one, they land on row
        // 1.
        var row = 1;
        if (title != null)
            sheet.Cell(row++, 1).Value = title;
        for (var column = 0; column < Headers.Length; column++)
            sheet.Cell(row, column + 1).Value = Headers[column];
        sheet.Row(row).Style.Font.Bold = true;
        // Month ids are ordered as integers, so 9 comes before 10, which plain text order would
        // reverse. An id that is not a number makes int.Parse throw.
        foreach (var (monthId, counts) in rows.OrderBy(r => int.Parse(r.MonthId)))
        {
            row++;
            // The month id becomes a date through GetDateFromMonthId, and the yyyy-mm format shows
            // only the year and month in the cell.
            sheet.Cell(row, 1).Value = monthId.GetDateFromMonthId();
            sheet.Cell(row, 1).Style.DateFormat.Format = "yyyy-mm";
            // Counts start in column 2, right after the month column.
            for (var column = 0; column < counts.Length; column++)
                sheet.Cell(row, column + 2).Value = counts[column];
        }

        // Saving to a MemoryStream and copying it with ToArray returns the whole file as one byte
        // array. The stream and the workbook are both disposed on return.
        using var stream = new MemoryStream();
        workbook.SaveAs(stream);
        return stream.ToArray();
    }
}
