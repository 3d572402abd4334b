/*
 * Drives the Insights catalogue through the shared host over HTTP. It covers question options,
 * groups, questions and questionnaires with a client's answers; virtual items with their ZLUN
 * codes, description sections, translations and spreadsheet import; a distributor product stocked
 * in an account's inventory; and queue counts. Commands go through Command, which wraps identifier
 * and request in an envelope with user "u1", while queries post their fields bare. Many names
 * carry a fresh Guid so that tests sharing the one host and its data do not clash on names that
 * must be unique. Background work is polled until it reaches a final status.
 */
using ClosedXML.Excel;
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>Insights virtual items and their sections, questions and questionnaires with their results, inventory, and queue statistics, through the host.</summary>
[Collection("host")]
public class InsightsItemsTests
{
    /// <summary>
    /// Shared by every class in the "host" collection, so data written here stays visible to the
    /// other tests.
    /// </summary>
    private readonly HostFixture host;

    public InsightsItemsTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// Sends a command: the route is appended to /insights/ and the body is the envelope {
    /// identifier, request, userId }. The result holds the status code, the parsed JSON body and
    /// the raw response.
    /// </summary>
    private Task<(int Status, JToken Body, HttpResponseMessage Response)> Command(string route, object identifier, object request) =>
        host.PostAsync("/insights/" + route, new { identifier, request, userId = "u1" });

    [Fact]
    public async Task CreatesAQuestionOptionAndReadsItBack()
    {
        // Builds the envelope by hand with an empty identifier, the same shape Command produces.
        var (status, created, _) = await host.PostAsync("/insights/QuestionOption/QuestionOptionCreateRequest", new { identifier = new { }, request = new { Name = "Often" }, userId = "u1" });
        Assert.Equal(200, status);
        // Queries are not wrapped: the Id sits at the top level of the body.
        var (_, read, _) = await host.PostAsync("/insights/QuestionOption/QuestionOptionGetByIdQuery", new { Id = (string)created["Id"] });
        Assert.Equal("Often", (string)read["Name"]);
    }

    [Fact]
    public async Task BuildsAQuestionnaireAndRecordsAClientsAnswers()
    {
        // The account is used only by the questionnaire result, whose identifier names an account
        // and its client "1".
        var accountId = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        var (_, option, _) = await Command("QuestionOption/QuestionOptionCreateRequest", new { }, new { Name = "Rarely" });
        // The group refers to the option by Id, so the option must exist first. The same order
        // holds for the question (needs the group) and the questionnaire (needs the question).
        var (status, group, _) = await Command("QuestionOptionGroup/QuestionOptionGroupCreateRequest", new { }, new { Name = "Frequency", QuestionOptionIds = new[] { (string)option["Id"] } });
        // Using the body as the message makes a failure show the server's error response.
        Assert.True(status == 200, group.ToString());
        var (_, question, _) = await Command("Question/QuestionCreateRequest", new { }, new { Name = "How often do you sleep well?", Type = "SingleSelect", QuestionOptionGroupId = (string)group["Id"] });
        var (_, questionnaire, _) = await Command("Questionnaire/QuestionnaireCreateRequest", new { }, new { Name = "Sleep", Sections = new[] { new { Name = "Nights", Questions = new[] { new { Id = (string)question["Id"], Required = true } } } } });
        // This identifier keys the new result and, posted bare, also serves as the get-by-id query
        // below.
        var identifier = new { AccountId = accountId, ClientId = "1", Id = (string)questionnaire["Id"] };
        (status, var result, _) = await Command("QuestionnaireResult/QuestionnaireResultAddRequest", identifier, new { QuestionnaireVersion = 1, QuestionResults = new[] { new { Id = (string)question["Id"], Result = (string)option["Id"] } } });
        Assert.True(status == 200, result.ToString());

        var (_, readGroup, _) = await host.PostAsync("/insights/QuestionOptionGroup/QuestionOptionGroupGetByIdQuery", new { Id = (string)group["Id"] });
        var (_, readQuestionnaire, _) = await host.PostAsync("/insights/Questionnaire/QuestionnaireGetByIdQuery", new { Id = (string)questionnaire["Id"] });
        var (_, readResult, _) = await host.PostAsync("/insights/QuestionnaireResult/QuestionnaireResultGetByIdQuery", identifier);
        // Each read checks that the reference written at creation survives the round trip.
        Assert.Equal((string)option["Id"], (string)readGroup["QuestionOptionIds"][0]);
        Assert.Equal((string)question["Id"], (string)readQuestionnaire["Sections"][0]["Questions"][0]["Id"]);
        Assert.Equal((string)option["Id"], (string)readResult["QuestionResults"][0]["Result"]);
    }

    [Fact]
    public async Task CreatesVirtualItemsAndTheirDescriptionSections()
    {
        // The Guid keeps the name from clashing with items made by other tests on the shared host.
        var name = "Kale " + Guid.NewGuid();
        // The generate request returns a draft holding a ZLUN for this name, and the create below
        // must carry that value.
        var (_, draft, _) = await Command("VirtualItem/VirtualItemGenerateZLUNRequest", new { }, new { Name = name, Description = "Green" });
        // A ZLUN not issued by the generate request, here "1", is expected to be refused with 422
        // before the real create.
        Assert.Equal(422, (await Command("VirtualItem/VirtualItemCreateRequest", new { }, new { Name = name, Description = "Green", ZLUN = "1" })).Status);
        var (status, item, _) = await Command("VirtualItem/VirtualItemCreateRequest", new { }, new { Name = name, Description = "Green", ZLUN = (string)draft["ZLUN"] });
        Assert.True(status == 200, item.ToString());
        var (_, read, _) = await host.PostAsync("/insights/VirtualItem/VirtualItemGetByIdQuery", new { Id = (string)item["Id"] });
        Assert.Equal("Green", (string)read["Description"]);

        var section = "Benefits " + Guid.NewGuid();
        var (_, option, _) = await Command("VirtualItemDescriptionSectionOption/VirtualItemDescriptionSectionOptionCreateRequest", new { }, new { Name = section });
        var (_, readOption, _) = await host.PostAsync("/insights/VirtualItemDescriptionSectionOption/VirtualItemDescriptionSectionOptionGetByIdQuery", new { Id = (string)option["Id"] });
        Assert.Equal(section, (string)readOption["Name"]);
        // A second section option with the same name is expected to fail with 409 Conflict.
        Assert.Equal(409, (await Command("VirtualItemDescriptionSectionOption/VirtualItemDescriptionSectionOptionCreateRequest", new { }, new { Name = section })).Status);
    }

    [Fact]
    public async Task StocksADistributorProductInAnAccountsInventory()
    {
        var accountId = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        var (_, distributor, _) = await Command("Distributor/DistributorCreateRequest", new { }, new { Name = "Acme", Abbreviation = "AC" });
        // The product is keyed under its distributor, whose Id goes in the identifier rather than
        // in the request.
        var (_, product, _) = await Command("DistributorProduct/DistributorProductCreateRequest", new { DistributorId = (string)distributor["Id"] }, new { Name = "Kale Caps", Signature = Convert.ToBase64String(new byte[16]) });
        var (status, stocked, _) = await Command("InventoryProduct/InventoryProductCreateRequest", new { AccountId = accountId }, new { DistributorId = (string)distributor["Id"], DistributorProductId = (string)product["Id"] });
        Assert.True(status == 200, stocked.ToString());
        // An inventory product's Id joins the distributor Id and the product Id with a dot, e.g.
        // "d.p" for distributor d and product p.
        var (_, read, _) = await host.PostAsync("/insights/InventoryProduct/InventoryProductGetByIdQuery", new { AccountId = accountId, Id = $"{distributor["Id"]}.{product["Id"]}" });
        Assert.Equal((string)product["Id"], (string)read["DistributorProductId"]);
    }

    [Fact]
    public async Task ImportsVirtualItemsFromASpreadsheetAndSkipsNamesInUse()
    {
        // Builds an .xlsx in memory with a header row of Name, LegacyId and Description. Two rows
        // follow with the same name; only the first has a description.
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

        // The workbook travels base64-encoded inside Input.File. The import runs in the
        // background, so its Id is polled below.
        var (status, created, _) = await host.PostAsync("/insights/VirtualItemImportOrchestration/OrchestrationCreateRequest",
            new { identifier = new { }, request = new { Input = new { File = new { Stream = Convert.ToBase64String(file.ToArray()), FileName = "items.xlsx" } } }, userId = "u1" });
        Assert.True(status == 200, created.ToString());
        JToken run = null;
        // Polls up to 100 times at 100 ms, about ten seconds. A null run has no status, so the
        // first pass always reads. On timeout, run keeps its last state and the assertion below
        // fails.
        for (var i = 0; i < 100 && (string)run?["Status"] is not ("Completed" or "Failed"); i++)
        {
            await Task.Delay(100);
            (_, run, _) = await host.PostAsync("/insights/VirtualItemImportOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = (string)created["Id"] });
        }

        Assert.Equal("Completed", (string)run["Status"]);
        // Row 2 adds the item and row 3 repeats its name, so the counts are 1 added and 1 skipped.
        Assert.Equal(1, (int)run["Progress"]["Added"]);
        Assert.Equal(1, (int)run["Progress"]["Skipped"]);
        var (_, item, _) = await host.PostAsync("/insights/VirtualItem/VirtualItemGetByNameQuery", new { Name = "Imported Kale" });
        // The description comes from row 2, showing the skipped row did not replace the item.
        Assert.Equal("Green", (string)item["Description"]);
    }

    [Fact]
    public async Task AnUnpagedReadByIdsReturnsOnlyThoseQuestionOptionGroups()
    {
        var (_, option, _) = await Command("QuestionOption/QuestionOptionCreateRequest", new { }, new { Name = "Low " + Guid.NewGuid() });
        var (_, first, _) = await Command("QuestionOptionGroup/QuestionOptionGroupCreateRequest", new { }, new { Name = "Mood " + Guid.NewGuid(), QuestionOptionIds = new[] { (string)option["Id"] } });
        await Command("QuestionOptionGroup/QuestionOptionGroupCreateRequest", new { }, new { Name = "Energy " + Guid.NewGuid(), QuestionOptionIds = new[] { (string)option["Id"] } });
        // With Paged false the body is a plain array. Ids restricts it to the listed group, so the
        // second group must be absent.
        var (status, read, _) = await host.PostAsync("/insights/QuestionOptionGroup/QuestionOptionGroupGetAllQuery", new { Paged = false, Ids = new[] { (string)first["Id"] } });
        Assert.Equal(200, status);
        Assert.Equal(new[] { (string)first["Id"] }, read.Select(g => (string)g["Id"]));
    }

    [Fact]
    public async Task AQuestionWithDetailsCarriesOnlyTheOptionsOfItsGroup()
    {
        var (_, option, _) = await Command("QuestionOption/QuestionOptionCreateRequest", new { }, new { Name = "Daily " + Guid.NewGuid() });
        // This option belongs to no group, so it must not appear among the question's options.
        await Command("QuestionOption/QuestionOptionCreateRequest", new { }, new { Name = "Weekly " + Guid.NewGuid() });
        var (_, group, _) = await Command("QuestionOptionGroup/QuestionOptionGroupCreateRequest", new { }, new { Name = "Often " + Guid.NewGuid(), QuestionOptionIds = new[] { (string)option["Id"] } });
        var (_, question, _) = await Command("Question/QuestionCreateRequest", new { }, new { Name = "How often do you walk? " + Guid.NewGuid(), Type = "SingleSelect", QuestionOptionGroupId = (string)group["Id"] });
        // The details query expands the question's group into its option records.
        var (status, read, _) = await host.PostAsync("/insights/Question/QuestionGetByIdWithDetailsQuery", new { Id = (string)question["Id"] });
        Assert.True(status == 200, read.ToString());
        Assert.Equal(new[] { (string)option["Id"] }, read["QuestionOptions"].Select(o => (string)o["Id"]));
    }

    [Fact]
    public async Task ATranslatedDisplaySummaryLeavesTheCachedItemInEnglish()
    {
        var name = "Nettle " + Guid.NewGuid();
        var (_, draft, _) = await Command("VirtualItem/VirtualItemGenerateZLUNRequest", new { }, new { Name = name });
        var (_, item, _) = await Command("VirtualItem/VirtualItemCreateRequest", new { }, new { Name = name, ZLUN = (string)draft["ZLUN"] });
        var id = (string)item["Id"];
        // The English text and its translation share the key virtualitems.{id}.name; the
        // translation's identifier adds the language "es".
        await Command("EnglishText/EnglishTextAddRequest", new { Id = $"virtualitems.{id}.name" }, new { Text = name, Type = "VirtualItemName" });
        var (status, translation, _) = await Command("TextTranslation/TextTranslationAddRequest", new { Language = "es", Id = $"virtualitems.{id}.name" }, new { Text = "Ortiga" });
        Assert.True(status == 200, translation.ToString());

        // Single and list cache reads are checked in both languages, so a Spanish read must not
        // change what a later English read returns.
        var (_, spanish, _) = await host.PostAsync("/insights/VirtualItem/VirtualItemGetDisplaySummaryFromCacheQuery", new { Id = id, Language = "es" });
        Assert.Equal("Ortiga", (string)spanish["Name"]);
        var (_, english, _) = await host.PostAsync("/insights/VirtualItem/VirtualItemGetDisplaySummaryFromCacheQuery", new { Id = id, Language = "en" });
        Assert.Equal(name, (string)english["Name"]);
        var (_, spanishList, _) = await host.PostAsync("/insights/VirtualItem/VirtualItemGetAllDisplaySummaryFromCacheQuery", new { Ids = new[] { id }, Language = "es" });
        Assert.Equal("Ortiga", (string)spanishList[0]["Name"]);
        // Without a Language, the list query is expected to answer in English.
        var (_, englishList, _) = await host.PostAsync("/insights/VirtualItem/VirtualItemGetAllDisplaySummaryFromCacheQuery", new { Ids = new[] { id } });
        Assert.Equal(name, (string)englishList[0]["Name"]);
    }

    [Fact]
    public async Task AnItemImportedIntoACollectionIsACollectionItem()
    {
        // The first import makes the collection. The second passes its Id as CollectionId, and the
        // item must come back flagged as a collection item.
        var (_, collection, _) = await Command("VirtualItem/VirtualItemImportRequest", new { }, new { Name = "Greens " + Guid.NewGuid(), Linked = true });
        var (status, item, _) = await Command("VirtualItem/VirtualItemImportRequest", new { }, new { Name = "Chard " + Guid.NewGuid(), Linked = true, CollectionId = (string)collection["Id"] });
        Assert.True(status == 200, item.ToString());
        Assert.True((bool)item["IsCollectionItem"]);
    }

    [Fact]
    public async Task ReportsTheQueues()
    {
        var (status, body, _) = await host.PostAsync("/insights/QueueStatistic/QueueStatisticGetAllQuery", new { });
        Assert.Equal(200, status);
        // Expects the queue with this Id to be listed with no messages at the time of the call.
        Assert.Contains(body, q => (string)q["Id"] == "core-registrationrunprocesscommand" && (int)q["ApproximateMessageCount"] == 0);
    }
}
