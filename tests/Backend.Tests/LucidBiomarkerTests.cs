/*
 * Creates biomarkers by command and reads them by query. Covers name uniqueness, the signature
 * format, and names per language. Signature is a valid signature that the product tests reuse.
 */
namespace Backend.Tests;

[Collection("host")]
public class LucidBiomarkerTests
{
    /// <summary>
    /// The theory shows that a shorter or non-base64 signature is refused where this one is
    /// accepted.
    /// </summary>
    public const string Signature = "AAAAAAAAAAAAAAAAAAAAAA==";
    private readonly HostFixture host;

    public LucidBiomarkerTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task CreatesABiomarkerAndReadsItBack()
    {
        var created = await host.CommandAsync("Biomarker/BiomarkerCreateRequest", new { }, new { Name = "Cortisol B", Description = "Stress hormone", Signature });
        var read = await host.LucidAsync("Biomarker/BiomarkerGetByIdQuery", new { Id = (string)created["Id"] });
        Assert.Equal("Cortisol B", (string)read["Name"]);
        Assert.Equal("Stress hormone", (string)read["Description"]);
        Assert.Equal(Signature, (string)read["Signature"]);
        // A new biomarker starts unpublished.
        Assert.False((bool)read["Published"]);
    }

    [Theory]
    [InlineData("Cortisol B Dup", true, Signature, 422)] // a name in use, in any case
    [InlineData("Melatonin B", false, "not base64", 400)]
    [InlineData("Serotonin B", false, "AAAA", 400)] // not 16 bytes
    public async Task RefusesANameInUseAndABadSignature(string name, bool taken, string signature, int status)
    {
        // When taken, the name is first created as given and then sent again in lower case, so the
        // 422 shows the name check ignores case.
        if (taken)
            await host.CommandAsync("Biomarker/BiomarkerCreateRequest", new { }, new { Name = name, Signature });
        await host.CommandAsync("Biomarker/BiomarkerCreateRequest", new { }, new { Name = name.ToLowerInvariant(), Signature = signature }, status);
    }

    [Fact]
    public async Task ATranslationReplacesTheNameInTheAskedLanguage()
    {
        var id = (string)(await host.CommandAsync("Biomarker/BiomarkerCreateRequest", new { }, new { Name = "Iron B", Signature }))["Id"];
        // The English text under the key biomarkers.<id>.name is registered first, then a German
        // translation of the same key.
        await host.CommandAsync("EnglishText/EnglishTextAddRequest", new { Id = $"biomarkers.{id}.name" }, new { Text = "Iron B", Type = "BiomarkerName" });
        await host.CommandAsync("TextTranslation/TextTranslationAddRequest", new { Language = "de", Id = $"biomarkers.{id}.name" }, new { Text = "Eisen", Translate = true });

        Assert.Equal("Eisen", (string)(await host.LucidAsync("Biomarker/BiomarkerGetByIdQuery", new { Id = id, Language = "de" }))["Name"]);
        // With no French translation the English name is returned, while the unknown language xx
        // gives 404.
        Assert.Equal("Iron B", (string)(await host.LucidAsync("Biomarker/BiomarkerGetByIdQuery", new { Id = id, Language = "fr" }))["Name"]);
        await host.LucidAsync("Biomarker/BiomarkerGetByIdQuery", new { Id = id, Language = "xx" }, 404);
    }
}
