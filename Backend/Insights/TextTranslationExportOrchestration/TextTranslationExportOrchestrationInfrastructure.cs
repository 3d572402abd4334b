/*
 * Holds the storage and output side of exporting text translations. Orchestration state is kept in
 * InsightsStore through an OrchestrationRepository and read back through an
 * InsightsOrchestrationReader, and neither adds members. Generated localization files live in
 * InsightsBlobs under a TextTranslationExportOrchestrationLocalization/ prefix, one blob per id;
 * they are written from a stream or a byte array and read back as bytes. XliffWriter turns an
 * XliffFileModel into XLIFF 1.2 bytes. MachineTranslator reports each batch to the Outbox, then
 * answers by tagging every text with its language.
 */
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Backend.Host;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Stubs.Outbox;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.TextTranslationExportOrchestration;

public class TextTranslationExportOrchestrationRepository : OrchestrationRepository<TextTranslationExportOrchestrationIdentifier, TextTranslationExportOrchestrationModel>, ITextTranslationExportOrchestrationRepository
{
    public TextTranslationExportOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

public class TextTranslationExportOrchestrationReader : InsightsOrchestrationReader<TextTranslationExportOrchestrationIdentifier, TextTranslationExportOrchestrationModel>, ITextTranslationExportOrchestrationReader
{
    public TextTranslationExportOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// One class implements both the writer and the reader interface over one blob prefix, so whatever
/// InsertAsync stores under an id is what GetAsByteArrayAsync reads for that id.
/// </summary>
public class TextTranslationExportOrchestrationLocalizationFileRepository : ITextTranslationExportOrchestrationLocalizationFileRepository, ITextTranslationExportOrchestrationLocalizationFileReader
{
    private readonly InsightsBlobs files;

    public TextTranslationExportOrchestrationLocalizationFileRepository(InsightsBlobs files)
    {
        this.files = files;
    }

    public Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default) {
        // The stream is first turned into a byte array with InsightsBlobs.Read, so both
        // InsertAsync overloads end in the same files.Put call on the same key. The work is
        // finished before the completed task is returned.
        files.Put($"TextTranslationExportOrchestrationLocalization/{id}", InsightsBlobs.Read(stream));
        return Task.CompletedTask;
    }

    public Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default)
    {
        files.Put($"TextTranslationExportOrchestrationLocalization/{id}", bytes);
        return Task.CompletedTask;
    }

    public Task<byte[]> GetAsByteArrayAsync(string id, CancellationToken cancellationToken = default) => Task.FromResult(files.Get($"TextTranslationExportOrchestrationLocalization/{id}"));
}

/// <summary>Writes an XLIFF 1.2 document: one trans-unit per translation, with its source, target, state and note.</summary>
public class XliffWriter : IXliffWriter
{
    private static readonly XNamespace Ns = "urn:oasis:names:tc:xliff:document:1.2";

    /// <summary>
    /// The whole document is built in memory with LINQ to XML and then serialized once. A null
    /// Translations list gives an empty body rather than an error.
    /// </summary>
    public byte[] WriteAsBytesArray(XliffFileModel xliffFile)
    {
        // LINQ to XML skips null children, which is how the optional parts drop out:
        // translate="no" appears only when Translate is exactly false, the state attribute only
        // when TargetState has a value, and note only for a non-empty Note. Source and target are
        // always written, as empty elements when null. XAttribute refuses a null value, so a null
        // Id throws ArgumentNullException.
        var units = (xliffFile.Translations ?? Enumerable.Empty<XliffFileTranslationModel>()).Select(t => new XElement(Ns + "trans-unit",
            new XAttribute("id", t.Id),
            t.Translate == false ? new XAttribute("translate", "no") : null,
            new XElement(Ns + "source", t.Source ?? string.Empty),
            new XElement(Ns + "target", t.TargetState == null ? null : new XAttribute("state", State(t.TargetState.Value)), t.Target ?? string.Empty),
            string.IsNullOrEmpty(t.Note) ? null : new XElement(Ns + "note", t.Note)));
        // Every element sits in the XLIFF 1.2 namespace Ns. The source-language and
        // target-language attributes come from the model and throw ArgumentNullException if null;
        // datatype and original are fixed values.
        var document = new XDocument(new XDeclaration("1.0", "utf-8", null),
            new XElement(Ns + "xliff", new XAttribute("version", "1.2"),
                new XElement(Ns + "file",
                    new XAttribute("source-language", xliffFile.SourceLanguage),
                    new XAttribute("target-language", xliffFile.TargetLanguage),
                    new XAttribute("datatype", "plaintext"),
                    new XAttribute("original", "texts"),
                    new XElement(Ns + "body", units))));
        using var output = new MemoryStream();
        // The writer's own using block disposes it before ToArray runs, which flushes its buffered
        // output into the stream so the array holds the complete document. UTF8Encoding(false)
        // keeps a byte-order mark out of the bytes, and Indent puts each element on its own line.
        using (var writer = XmlWriter.Create(output, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
            document.Save(writer);
        return output.ToArray();
    }

    /// <summary>
    /// Maps the model's target state to XLIFF state names. The discard arm sends every value other
    /// than New, NeedsReview and Translated to "final".
    /// </summary>
    private static string State(XliffFileTranslationStateEnum state) => state switch
    {
        XliffFileTranslationStateEnum.New => "new",
        XliffFileTranslationStateEnum.NeedsReview => "needs-review-translation",
        XliffFileTranslationStateEnum.Translated => "translated",
        _ => "final",
    };
}

/// <summary>
/// Stand-in for the outside machine-translation service: notes each request in the Outbox and answers the text
/// marked with its target language ("[fr] Hello").
/// </summary>
public class MachineTranslator : IMachineTranslator
{
    private readonly Outbox outbox;

    public MachineTranslator(Outbox outbox)
    {
        this.outbox = outbox;
    }

    /// <summary>
    /// Sends a one-element batch through TranslateAllAsync and unwraps it with Single. This relies
    /// on that method returning exactly one result per input text, which it does; an outbox entry
    /// is still written for the single text.
    /// </summary>
    public async Task<string> TranslateAsync(string language, string text, bool isHtml = false, CancellationToken cancellationToken = default) =>
        (await TranslateAllAsync(language, new[] { text }, isHtml, cancellationToken)).Single();

    public async Task<IEnumerable<string>> TranslateAllAsync(string language, IEnumerable<string> texts, bool isHtml = false, CancellationToken cancellationToken = default)
    {
        // The texts are materialized once, so the outbox call, the count in the label and the
        // result projection all see the same items. A null texts argument throws here.
        var list = texts.ToList();
        // The whole batch makes one SendAsync call, passing "translation", the language, a label
        // such as "3 texts" and the list. That call is awaited before any result is produced.
        await outbox.SendAsync("translation", language, $"{list.Count} texts", list);
        // Results keep the input order and count. For language "de" and the texts "Yes" and "No",
        // the answer is "[de] Yes" and "[de] No"; an empty list sends "0 texts" and returns an
        // empty list.
        return list.Select(t => $"[{language}] {t}").ToList();
    }
}
