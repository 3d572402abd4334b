/*
 * Exercises distributor features through the shared host: products with description sections,
 * spreadsheet and zip imports run as orchestrations, and a legacy email endpoint. File inputs are
 * built in memory and sent as base64 text with a file name. InsightsWorld.RunAsync returns the
 * finished run, whose Status and Progress are asserted.
 */
using System.IO.Compression;
using ClosedXML.Excel;

namespace Backend.Tests;

[Collection("host")]
public class InsightsDistributorTests
{
    private readonly HostFixture host;

    public InsightsDistributorTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// Creates a uniquely named distributor, checks that the name reads back, and returns its Id
    /// for the product tests.
    /// </summary>
    private async Task<string> NewDistributorAsync()
    {
        var name = "Acme " + Guid.NewGuid();
        var (status, distributor, _) = await host.PostAsync("/insights/Distributor/DistributorCreateRequest", new { request = new { Name = name }, userId = "u1" });
        Assert.Equal(200, status);
        var (_, read, _) = await host.PostAsync("/insights/Distributor/DistributorGetByIdQuery", new { Id = (string)distributor["Id"] });
        Assert.Equal(name, (string)read["Name"]);
        return (string)distributor["Id"];
    }

    [Fact]
    public async Task CreatesAProductWithADescriptionSectionAndASignature()
    {
        var distributor = await NewDistributorAsync();
        // A description section must refer to an existing section option by Id, so the option is
        // created first.
        var (_, section, _) = await host.PostAsync("/insights/DistributorProductDescriptionSectionOption/DistributorProductDescriptionSectionOptionCreateRequest", new { request = new { Name = "Ingredients " + Guid.NewGuid() }, userId = "u1" });
        var (status, product, _) = await host.PostAsync("/insights/DistributorProduct/DistributorProductCreateRequest", new
        {
            identifier = new { DistributorId = distributor },
            request = new { Name = "Vitamin D", DescriptionSections = new[] { new { Id = (string)section["Id"], Text = "Cholecalciferol" } } },
            userId = "u1",
        });
        Assert.True(status == 200, product?.ToString());
        var (_, read, _) = await host.PostAsync("/insights/DistributorProduct/DistributorProductGetByIdQuery", new { DistributorId = distributor, Id = (string)product["Id"] });
        Assert.Equal("Cholecalciferol", (string)read["DescriptionSections"][0]["Text"]);
        // The test expects Signature to be base64 text that decodes to 16 bytes.
        Assert.Equal(16, Convert.FromBase64String((string)read["Signature"]).Length);
    }

    [Fact]
    public async Task ImportsProductsFromASpreadsheetAndSkipsNamesInUse()
    {
        var distributor = await NewDistributorAsync();
        // Row 1 is the header; row 2 is a new product; row 3 repeats the name differing only in
        // case and has no description.
        using var workbook = new XLWorkbook();
        var sheet = workbook.Worksheets.Add("Products");
        sheet.Cell(1, 1).Value = "Name";
        sheet.Cell(1, 2).Value = "Description";
        sheet.Cell(2, 1).Value = "Magnesium";
        sheet.Cell(2, 2).Value = "Glycinate";
        sheet.Cell(3, 1).Value = "magnesium";
        using var file = new MemoryStream();
        // Saving writes the workbook bytes into the stream, which are then base64-encoded for the
        // import input.
        workbook.SaveAs(file);

        // Expects row 2 to be added and row 3 to be skipped as a name already in use, so the
        // comparison ignores case as this test expects.
        var run = await InsightsWorld.RunAsync(host, "DistributorProductImportOrchestration",
            new { Input = new { DistributorId = distributor, File = new { Stream = Convert.ToBase64String(file.ToArray()), FileName = "products.xlsx" } } });
        Assert.True((string)run["Status"] == "Completed", run.ToString());
        Assert.Equal(1, (int)run["Progress"]["Added"]);
        Assert.Equal(1, (int)run["Progress"]["Skipped"]);
        var (_, products, _) = await host.PostAsync("/insights/DistributorProduct/DistributorProductGetAllQuery", new { DistributorId = distributor });
        // The single product keeps row 2's description, showing that the skipped row did not
        // overwrite it.
        Assert.Equal("Glycinate", (string)Assert.Single(products)["Description"]);
    }

    [Fact]
    public async Task ImportsTheAngularTextsOfAZip()
    {
        using var zip = new MemoryStream();
        // leaveOpen keeps the memory stream usable after the archive is disposed; the archive must
        // be disposed before ToArray so that the zip is complete.
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        using (var writer = new StreamWriter(archive.CreateEntry("i18n/en.json").Open()))
            writer.Write("{\"title\":\"Welcome\"}");
        var run = await InsightsWorld.RunAsync(host, "AngularTranslationImportOrchestration",
            new { Input = new { AngularProgramId = "customerportal", File = new { Stream = Convert.ToBase64String(zip.ToArray()), FileName = "en.zip" } } });
        Assert.True((string)run["Status"] == "Completed", run.ToString());
        // The text id is built from the program id, the directory of the json file and the key
        // inside it.
        var (_, text, _) = await host.PostAsync("/insights/EnglishText/EnglishTextGetByIdQuery", new { Id = "angularprograms.customerportal.directories.i18n.keys.title" });
        Assert.Equal("Welcome", (string)text["Text"]);
    }

    /// <summary>
    /// A file name is needed with the attachment content: with one the request returns 204, without
    /// one it returns 400.
    /// </summary>
    [Theory]
    [InlineData("r.txt", 204)]
    [InlineData(null, 400)]
    public async Task SendsALegacyEmailWithItsAttachment(string fileName, int expected)
    {
        var (status, _, _) = await host.PostAsync("/insights/BratalorLegacy/BratalorLegacySendEmailRequest",
            new { ReplyToEmail = "wp@example.com", ReplyToName = "WP", To = new[] { "c@example.com" }, Subject = "Report", Body = "Hi", Base64FileContent = "aGVsbG8=", FileName = fileName });
        Assert.Equal(expected, status);
    }
}
