using ClosedXML.Excel;
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>Insights virtual items, questions and queue statistics, through the host.</summary>
[Collection("host")]
public class InsightsItemsTests
{
    private readonly HostFixture host;

    public InsightsItemsTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task CreatesAQuestionOptionAndReadsItBack()
    {
        var (status, created, _) = await host.PostAsync("/insights/QuestionOption/QuestionOptionCreateRequest", new { identifier = new { }, request = new { Name = "Often" }, userId = "u1" });
        Assert.Equal(200, status);
        var (_, read, _) = await host.PostAsync("/insights/QuestionOption/QuestionOptionGetByIdQuery", new { Id = (string)created["Id"] });
        Assert.Equal("Often", (string)read["Name"]);
    }

    [Fact]
    public async Task ImportsVirtualItemsFromASpreadsheetAndSkipsNamesInUse()
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.Worksheets.Add("Items");
        sheet.Cell(1, 1).Value = "Name";
        sheet.Cell(1, 2).Value = "LegacyId";
        sheet.Cell(1, 3).Value = "Description";
        sheet.Cell(2, 1).Value = "Imported Kale";
        sheet.Cell(2, 2).Value = "L1";
        sheet.Cell(2, 3).Value = "Green";
        sheet.Cell(3, 1).Value = "Imported Kale";
        sheet.Cell(3, 2).Value = "L2";
        using var file = new MemoryStream();
        workbook.SaveAs(file);

        var (status, created, _) = await host.PostAsync("/insights/VirtualItemImportOrchestration/OrchestrationCreateRequest",
            new { identifier = new { }, request = new { Input = new { File = new { Stream = Convert.ToBase64String(file.ToArray()), FileName = "items.xlsx" } } }, userId = "u1" });
        Assert.True(status == 200, created.ToString());
        JToken run = null;
        for (var i = 0; i < 100 && (string)run?["Status"] is not ("Completed" or "Failed"); i++)
        {
            await Task.Delay(100);
            (_, run, _) = await host.PostAsync("/insights/VirtualItemImportOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = (string)created["Id"] });
        }

        Assert.Equal("Completed", (string)run["Status"]);
        Assert.Equal(1, (int)run["Progress"]["Added"]);
        Assert.Equal(1, (int)run["Progress"]["Skipped"]);
        var (_, item, _) = await host.PostAsync("/insights/VirtualItem/VirtualItemGetByNameQuery", new { Name = "Imported Kale" });
        Assert.Equal("Green", (string)item["Description"]);
    }

    [Fact]
    public async Task ReportsTheQueues()
    {
        var (status, body, _) = await host.PostAsync("/insights/QueueStatistic/QueueStatisticGetAllQuery", new { });
        Assert.Equal(200, status);
        Assert.Contains(body, q => (string)q["Id"] == "core-registrationrunprocesscommand" && (int)q["ApproximateMessageCount"] == 0);
    }
}
