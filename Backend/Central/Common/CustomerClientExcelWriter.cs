using Bratalor.Central.Cloud.Domain.Customer.Infrastructure;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using ClosedXML.Excel;

namespace Backend.Central.Common;

/// <summary>The client list in Lucid's import layout: one header row, then a row per client.</summary>
public class CustomerClientExcelWriter : ICustomerClientExcelWriter
{
    private static readonly string[] Headers = { "First Name", "Last Name", "Email", "Phone", "Parent Email", "Gender", "Date of Birth" };

    public byte[] GetLucidFileAsBytes(IEnumerable<CustomerClientModel> clients)
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.AddWorksheet("Clients");
        for (var c = 0; c < Headers.Length; c++)
            sheet.Cell(1, c + 1).Value = Headers[c];
        var row = 2;
        foreach (var client in clients)
        {
            sheet.Cell(row, 1).Value = client.FirstName;
            sheet.Cell(row, 2).Value = client.LastName;
            sheet.Cell(row, 3).Value = client.Email;
            sheet.Cell(row, 4).Value = client.Phone;
            sheet.Cell(row, 5).Value = client.ParentEmail;
            sheet.Cell(row, 6).Value = client.Gender?.ToString();
            if (client.DateOfBirth != null)
                sheet.Cell(row, 7).Value = client.DateOfBirth.ConvertToDateTime();
            row++;
        }

        using var stream = new MemoryStream();
        workbook.SaveAs(stream);
        return stream.ToArray();
    }
}
