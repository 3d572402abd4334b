/*
 * Converts Central customer clients to and from an Excel workbook with seven fixed columns, using
 * ClosedXML for the file work. The writer fills a sheet named Clients in the Headers order and
 * returns the saved bytes. The reader walks the used rows of the first worksheet after the header
 * and returns one model per sheet row. A row with an invalid value is kept with a flag set rather
 * than dropped.
 */
using Bratalor.Central.Cloud.Domain.Customer.Infrastructure;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using ClosedXML.Excel;

namespace Backend.Central.Common;

/// <summary>The client list in Lucid's import layout: one header row, then a row per client.</summary>
public class CustomerClientExcelWriter : ICustomerClientExcelWriter
{
    /// <summary>
    /// This column order must match both the writer's cell indexes and the reader's Text(1) to
    /// Text(7) calls.
    /// </summary>
    private static readonly string[] Headers = { "First Name", "Last Name", "Email", "Phone", "Parent Email", "Gender", "Date of Birth" };

    public byte[] GetLucidFileAsBytes(IEnumerable<CustomerClientModel> clients)
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.AddWorksheet("Clients");
        // Row 1 holds the headers and clients start at row 2, so an empty client list yields a
        // sheet with only the header row.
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
            // Gender is written as its enum member name, which the reader parses back ignoring
            // case.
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

/// <summary>
/// Reads the client list in the same layout (first sheet, header row, then a row per client). An unknown gender
/// or a date of birth that is no date is flagged on its row.
/// </summary>
public class CustomerClientExcelReader : ICustomerClientExcelReader
{
    public IEnumerable<CustomerClientExcelRowModel> GetClientsWithLucidFile(ZettaVision.CloudCore.Domain.Models.FileStreamModel fileStream)
    {
        using var workbook = new XLWorkbook(fileStream.Stream);
        var rows = new List<CustomerClientExcelRowModel>();
        foreach (var row in workbook.Worksheet(1).RowsUsed().Skip(1))
        {
            // Returns the trimmed cell text, with blank cells turned into null.
            string Text(int column) => row.Cell(column).GetString().Trim() is var text && text.Length > 0 ? text : null;
            var result = new CustomerClientExcelRowModel
            {
                Row = row.RowNumber(),
                Client = new CustomerClientModel { FirstName = Text(1), LastName = Text(2), Email = Text(3), Phone = Text(4), ParentEmail = Text(5) },
            };
            if (Text(6) is { } gender)
            {
                // Matching ignores case, and Enum.TryParse also accepts numeric text such as "1".
                if (Enum.TryParse<Bratalor.Central.Cloud.Domain.Common.Models.GenderEnum>(gender, true, out var parsed)) result.Client.Gender = parsed;
                else result.InvalidGender = true;
            }

            var birth = row.Cell(7);
            if (!birth.IsEmpty())
            {
                // A cell that holds a real date is taken as is. Otherwise its text is parsed with
                // the invariant culture, so "2010-03-05" is accepted.
                if (birth.TryGetValue(out DateTime date) || DateTime.TryParse(birth.GetString(), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                    result.Client.DateOfBirth = new Bratalor.Central.Cloud.Domain.Common.Models.DateModel(date);
                else result.InvalidDateOfBirth = true;
            }

            rows.Add(result);
        }

        return rows;
    }
}
