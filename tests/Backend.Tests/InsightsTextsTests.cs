/*
 * Checks the insights text endpoints of the shared host over HTTP. Commands go through a helper
 * that wraps identifier, request and user in one envelope, while queries post their fields bare.
 * Tests add and read back several kinds of record, and keep and read template versions. They
 * populate an email, verify a texted code through the stubbed outbox, and filter translation
 * listings. Orchestrations are started and then polled by a helper until their run reaches a final
 * status, and their progress counts are read from the finished run.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>Insights templates, texts, translations and their orchestrations, and text verification, through the host.</summary>
[Collection("host")]
public class InsightsTextsTests
{
    private readonly HostFixture host;

    public InsightsTextsTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// Commands expect this envelope. Queries are posted without it, as the bare objects further
    /// down show.
    /// </summary>
    private Task<(int Status, JToken Body, HttpResponseMessage Response)> Command(string route, object identifier, object request) =>
        host.PostAsync("/insights/" + route, new { identifier, request, userId = "u1" });

    /// <summary>
    /// Each row gives the add route, the read route, the id, the request as JSON, the field to
    /// check and the value expected in it.
    /// </summary>
    [Theory]
    [InlineData("EmailTemplate/EmailTemplateAddRequest", "EmailTemplate/EmailTemplateGetByIdQuery", "tplwelcome", "{\"Subject\":\"Hi\",\"Body\":\"<p>Hi {{name}}</p>\"}", "Subject", "Hi")]
    [InlineData("TextTemplate/TextTemplateAddRequest", "TextTemplate/TextTemplateGetByIdQuery", "tplreminder", "{\"Body\":\"See you {{date}}\"}", "Body", "See you {{date}}")]
    [InlineData("TermsAndConditionsAgreement/TermsAndConditionsAgreementAddRequest", "TermsAndConditionsAgreement/TermsAndConditionsAgreementGetByIdQuery", "tc2", "{\"Name\":\"Terms\",\"Body\":\"Be kind\"}", "Body", "Be kind")]
    [InlineData("Program/ProgramAddRequest", "Program/ProgramGetByIdQuery", "detox", "{\"Name\":\"Detox\",\"Description\":\"Two weeks\"}", "Name", "Detox")]
    [InlineData("EnglishText/EnglishTextAddRequest", "EnglishText/EnglishTextGetByIdQuery", "programs.detox.description", "{\"Text\":\"Two weeks\",\"Type\":\"ProgramDescription\"}", "Text", "Two weeks")]
    [InlineData("SoftwareProduct/SoftwareProductAddRequest", "SoftwareProduct/SoftwareProductGetByIdQuery", "basic", "{\"Name\":\"Basic\",\"DisplayName\":\"Basic\",\"Description\":\"d\",\"StripeProductId\":\"s\",\"StripePlanId\":\"p\",\"StripePlanPrice\":9,\"NetSuiteItemId\":\"n\",\"FeatureIds\":[\"report\"]}", "DisplayName", "Basic")]
    public async Task AddsAndReadsBack(string add, string get, string id, string request, string field, string value)
    {
        // The request is parsed from text so that each row can carry a differently shaped body.
        var (status, body, _) = await Command(add, new { Id = id }, JObject.Parse(request));
        // The reply body is the failure message, so a refused add shows its reason.
        Assert.True(status == 200, body.ToString());
        (status, body, _) = await host.PostAsync("/insights/" + get, new { Id = id });
        Assert.Equal(200, status);
        Assert.Equal(value, (string)body[field]);
    }

    [Fact]
    public async Task KeepsEachVersionOfATemplate()
    {
        var (_, created, _) = await Command("EmailTemplate/EmailTemplateAddRequest", new { Id = "tplversions" }, new { Subject = "One", Body = "b" });
        // The change must carry the ETag returned by the add.
        var (status, _, _) = await Command("EmailTemplate/EmailTemplateChangeRequest", new { Id = "tplversions", ETag = (string)created["ETag"] }, new { Subject = "Two", Body = "b" });
        Assert.Equal(200, status);
        // Version 1 still holds the first subject after the change, while the plain read returns
        // the latest.
        var (_, first, _) = await host.PostAsync("/insights/EmailTemplate/EmailTemplateGetByIdAndVersionQuery", new { Id = "tplversions", Version = 1 });
        var (_, latest, _) = await host.PostAsync("/insights/EmailTemplate/EmailTemplateGetByIdQuery", new { Id = "tplversions" });
        Assert.Equal("One", (string)first["Subject"]);
        Assert.Equal("Two", (string)latest["Subject"]);
    }

    [Fact]
    public async Task PopulatesAnEmailInTheBaseFrame()
    {
        await Command("EmailTemplate/EmailTemplateAddRequest", new { Id = "tplpopulate" }, new { Subject = "Hi {{name}}", Body = "<p>Hi {{name}}</p>" });
        var (status, body, _) = await Command("EmailTemplate/EmailTemplateCreatePopulatedEmailTemplateRequest", new { Id = "tplpopulate" }, new { PlaceholderDictionary = new { name = "Ann" } });
        Assert.Equal(200, status);
        // The populated body is wrapped in a full page frame, and the placeholder inside the
        // template body is filled in as well.
        Assert.Contains("<body", (string)body["Body"]);
        Assert.Contains("<p>Hi Ann</p>", (string)body["Body"]);
    }

    /// <summary>
    /// The rows cover a missing language, a product naming a feature that does not exist, an
    /// English text the rules refuse as unprocessable, and a translation of an English text id that
    /// was never added.
    /// </summary>
    [Theory]
    [InlineData("Language/LanguageGetByIdQuery", "{\"Id\":\"xx\"}", 404)]
    [InlineData("SoftwareProduct/SoftwareProductAddRequest", "{\"identifier\":{\"Id\":\"nofeature\"},\"request\":{\"Name\":\"N\",\"DisplayName\":\"N\",\"Description\":\"d\",\"StripeProductId\":\"s\",\"StripePlanId\":\"p\",\"StripePlanPrice\":1,\"NetSuiteItemId\":\"n\",\"FeatureIds\":[\"nosuchfeature\"]}}", 404)]
    [InlineData("EnglishText/EnglishTextAddRequest", "{\"identifier\":{\"Id\":\"t1\"},\"request\":{\"Text\":\"x\",\"Type\":\"ProgramName\"}}", 422)]
    [InlineData("TextTranslation/TextTranslationAddRequest", "{\"identifier\":{\"Language\":\"fr\",\"Id\":\"programs.nosuch.name\"},\"request\":{\"Text\":\"x\"}}", 404)]
    public async Task RefusesWhatTheRulesForbid(string route, string body, int expected)
    {
        // Each row's JSON already has the shape its route expects, enveloped for commands and bare
        // for the query, so it is posted as it stands.
        var (status, _, _) = await host.PostAsync("/insights/" + route, JObject.Parse(body));
        Assert.Equal(expected, status);
    }

    [Fact]
    public async Task VerifiesAPhoneByTheCodeTextedToIt()
    {
        // The send step renders this template, so its code placeholder must be present for the
        // text checked below.
        await Command("TextTemplate/TextTemplateAddRequest", new { Id = "textverification" }, new { Body = "Your code is {{code}}" });
        var (status, generated, _) = await Command("TextVerification/TextVerificationGenerateCodeRequest", new { }, new { Text = "+12025550123" });
        Assert.Equal(200, status);
        Assert.Equal(204, (await Command("TextVerification/TextVerificationSendRequest", new { }, new { Text = "+12025550123" })).Status);
        // The outbox stub records sent messages, so the test finds the one to that number whose
        // content holds the generated code.
        Assert.Contains(host.App.Services.GetRequiredService<Stubs.Outbox.Outbox>().Sent, m => m.To == "+12025550123" && $"{m.Content}".Contains($"Your code is {generated["Code"]}"));
        Assert.Equal(204, (await Command("TextVerification/TextVerificationVerifyCodeRequest", new { }, new { Text = "+12025550123", VerificationCode = (string)generated["Code"] })).Status);
        // The same code is refused for a different number, so a code belongs to the number it was
        // generated for.
        Assert.Equal(422, (await Command("TextVerification/TextVerificationVerifyCodeRequest", new { }, new { Text = "+12025550124", VerificationCode = (string)generated["Code"] })).Status);
    }

    [Fact]
    public async Task VerifiesACodeWithThePhoneNumberWrittenAsWhenItWasAskedFor()
    {
        // The number is written with spaces and brackets, and the same formatted text must verify
        // the code.
        var (_, generated, _) = await Command("TextVerification/TextVerificationGenerateCodeRequest", new { }, new { Text = "+1 (202) 555-0125" });
        var (status, body, _) = await Command("TextVerification/TextVerificationVerifyCodeRequest", new { }, new { Text = "+1 (202) 555-0125", VerificationCode = (string)generated["Code"] });
        Assert.True(status == 204, body?.ToString());
    }

    [Fact]
    public async Task ImportsAnXliffFileAsTranslations()
    {
        await Command("EnglishText/EnglishTextAddRequest", new { Id = "programs.imported.name" }, new { Text = "Hello", Type = "ProgramName" });
        // One unit matches the English text added just above and has a target. The other has an
        // empty target and no English text, which is why the run counts one added and one skipped.
        var xliff = "<?xml version=\"1.0\"?><xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\"><file source-language=\"en\" target-language=\"es\" datatype=\"plaintext\" original=\"t\"><body>"
            + "<trans-unit id=\"programs.imported.name\"><source>Hello</source><target>Hola</target></trans-unit><trans-unit id=\"programs.imported.name2\"><source>x</source><target/></trans-unit></body></file></xliff>";
        var (status, created, _) = await Command("TextTranslationImportOrchestration/OrchestrationCreateRequest", new { }, new { Input = new { File = new { Stream = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(xliff)), FileName = "es.xlf" } } });
        Assert.True(status == 200, created.ToString());
        // The file is imported by a queued run, so the result is read only once the run has
        // finished.
        var run = await WaitAsync("TextTranslationImportOrchestration", (string)created["Id"]);
        Assert.Equal("Completed", (string)run["Status"]);
        Assert.Equal(1, (int)run["Progress"]["Added"]);
        Assert.Equal(1, (int)run["Progress"]["Skipped"]);
        var (_, translation, _) = await host.PostAsync("/insights/TextTranslation/TextTranslationGetByIdQuery", new { Language = "es", Id = "programs.imported.name" });
        Assert.Equal("Hola", (string)translation["Text"]);
    }

    /// <summary>An unpaged listing of a language keeps the machine-translation filter, with and without ids.</summary>
    [Fact]
    public async Task AnUnpagedTranslationListingKeepsTheMachineTranslationFilter()
    {
        // One machine and one human translation of the same language give the filter something to
        // tell apart.
        foreach (var (key, machine) in new[] { ("filtermachine", true), ("filterhuman", false) })
        {
            await Command("EnglishText/EnglishTextAddRequest", new { Id = $"programs.{key}.description" }, new { Text = key, Type = "ProgramDescription" });
            await Command("TextTranslation/TextTranslationAddRequest", new { Language = "de", Id = $"programs.{key}.description" }, new { Text = key + " de", IsMachineTranslation = machine });
        }

        // Without ids, the unpaged listing must hold the machine one and nothing else.
        var (_, all, _) = await host.PostAsync("/insights/TextTranslation/TextTranslationGetAllQuery", new { Language = "de", Paged = false, IsMachineTranslation = true });
        Assert.Contains(all, t => (string)t["Id"] == "programs.filtermachine.description");
        Assert.All(all, t => Assert.True((bool)t["IsMachineTranslation"]));
        // With ids naming both, the filter set to false still drops the machine one.
        var (_, byIds, _) = await host.PostAsync("/insights/TextTranslation/TextTranslationGetAllQuery", new { Language = "de", Paged = false, IsMachineTranslation = false, Ids = new[] { "programs.filtermachine.description", "programs.filterhuman.description" } });
        Assert.Equal(new[] { "programs.filterhuman.description" }, byIds.Select(t => (string)t["Id"]));
    }

    [Fact]
    public async Task SyncsTheJalrezaReferralCodes()
    {
        // This orchestration takes no input, so it is created through the route without one.
        var (status, created, _) = await Command("JalrezaReferralCodeSyncOrchestration/OrchestrationCreateWithoutInputRequest", new { }, new { });
        Assert.Equal(200, status);
        var run = await WaitAsync("JalrezaReferralCodeSyncOrchestration", (string)created["Id"]);
        Assert.Equal("Completed", (string)run["Status"]);
        // The run's total is the number of referral codes the host supplies.
        Assert.Equal(3, (int)run["Progress"]["Total"]);
    }

    /// <summary>
    /// Polls a run of the given orchestration up to 100 times about 100 ms apart and returns it on
    /// Completed or Failed, so callers must check the status themselves; otherwise it throws.
    /// </summary>
    private async Task<JToken> WaitAsync(string area, string id)
    {
        for (var i = 0; i < 100; i++)
        {
            var (_, run, _) = await host.PostAsync($"/insights/{area}/OrchestrationSequentialGetByIdQuery", new { Id = id });
            if ((string)run["Status"] is "Completed" or "Failed")
                return run;
            await Task.Delay(100);
        }

        throw new TimeoutException(area + " did not finish.");
    }
}
