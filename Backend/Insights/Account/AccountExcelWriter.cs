/*
 * Builds an Excel workbook with a single sheet named Accounts that holds the given accounts as a
 * table, and returns the file as bytes.
 */
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using ClosedXML.Excel;

namespace Backend.Insights.Account;

public class AccountExcelWriter : IAccountExcelWriter
{
    public byte[] GetFileAsBytes(IEnumerable<AccountModel> accounts)
    {
        using var workbook = new XLWorkbook();
        ExcelTable.AddSheet(workbook, "Accounts", accounts);
        return ExcelTable.ToBytes(workbook);
    }
}
