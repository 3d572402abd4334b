/*
 * Converts between the XliffFileModel and XLIFF 1.2 documents through one shared table of state
 * names. The writer builds a single file element with a trans-unit per translation and returns
 * UTF-8 bytes. The reader takes the first file element and maps each trans-unit back into a
 * translation, so its attributes round-trip.
 */
using System.Xml.Linq;
using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Backend.Lucid.Common;

/// <summary>
/// XLIFF 1.2: one file, a trans-unit per translation (translate="no" for texts not to translate), the target's
/// state (new, needs-review-translation, translated, final) and state-qualifier="mt-suggestion" for machine translations.
/// </summary>
public static class XliffFormat
{
    /// <summary>
    /// Every element is written and looked up in this namespace; elements outside it are not found
    /// by the reader.
    /// </summary>
    public static readonly XNamespace Ns = "urn:oasis:names:tc:xliff:document:1.2";

    /// <summary>
    /// The same table serves both directions: the writer looks up the name of an enum value, and
    /// the reader looks up the value of a name.
    /// </summary>
    public static readonly (XliffFileTranslationStateEnum State, string Name)[] States =
    {
        (XliffFileTranslationStateEnum.New, "new"), (XliffFileTranslationStateEnum.NeedsReview, "needs-review-translation"),
        (XliffFileTranslationStateEnum.Translated, "translated"), (XliffFileTranslationStateEnum.Final, "final"),
    };

    public const string MachineTranslation = "mt-suggestion";
}

public class XliffWriter : IXliffWriter
{
    public byte[] WriteAsBytesArray(XliffFileModel xliffFile)
    {
        var ns = XliffFormat.Ns;
        var units = (xliffFile.Translations ?? Enumerable.Empty<XliffFileTranslationModel>()).Select(t =>
        {
            var target = new XElement(ns + "target", t.Target ?? string.Empty);
            // First throws for a state value missing from States, so each enum value written must
            // be in the table.
            if (t.TargetState != null) target.SetAttributeValue("state", XliffFormat.States.First(s => s.State == t.TargetState).Name);
            if (t.IsMachineTranslation) target.SetAttributeValue("state-qualifier", XliffFormat.MachineTranslation);
            // Translate becomes yes or no, and the reader treats anything except no as
            // translatable.
            return new XElement(ns + "trans-unit", new XAttribute("id", t.Id), new XAttribute("translate", t.Translate ? "yes" : "no"),
                new XElement(ns + "source", t.Source ?? string.Empty), target);
        });
        // Source language defaults to en and target language to an empty string when the model
        // leaves them null.
        var document = new XDocument(new XDeclaration("1.0", "utf-8", null),
            new XElement(ns + "xliff", new XAttribute("version", "1.2"),
                new XElement(ns + "file", new XAttribute("original", "lucid"), new XAttribute("datatype", "plaintext"),
                    new XAttribute("source-language", xliffFile.SourceLanguage ?? "en"), new XAttribute("target-language", xliffFile.TargetLanguage ?? string.Empty),
                    new XElement(ns + "body", units))));
        using var stream = new MemoryStream();
        document.Save(stream);
        return stream.ToArray();
    }
}

public class XliffReader : IXliffReader
{
    public XliffFileModel ReadAsXliffFileModel(Stream stream)
    {
        var ns = XliffFormat.Ns;
        // The root's file element must be in the XLIFF 1.2 namespace, or ArgumentException is
        // thrown; any further file elements are ignored.
        var file = XDocument.Load(stream).Root?.Element(ns + "file") ?? throw new ArgumentException("Not an XLIFF 1.2 file.");
        return new XliffFileModel
        {
            SourceLanguage = (string)file.Attribute("source-language"),
            TargetLanguage = (string)file.Attribute("target-language"),
            Translations = file.Descendants(ns + "trans-unit").Select(u =>
            {
                // A trans-unit without a target yields a null Target, no state and no
                // machine-translation flag.
                var target = u.Element(ns + "target");
                // An unknown or missing state name maps to a null TargetState rather than failing.
                var state = (string)target?.Attribute("state");
                return new XliffFileTranslationModel
                {
                    Id = (string)u.Attribute("id"),
                    Source = (string)u.Element(ns + "source"),
                    Target = (string)target,
                    Translate = (string)u.Attribute("translate") != "no",
                    IsMachineTranslation = (string)target?.Attribute("state-qualifier") == XliffFormat.MachineTranslation,
                    TargetState = XliffFormat.States.Where(s => s.Name == state).Select(s => (XliffFileTranslationStateEnum?)s.State).FirstOrDefault(),
                };
            }).ToList(),
        };
    }

    /// <summary>
    /// Parses the whole document only to return its target language, and the stream is read to its
    /// end.
    /// </summary>
    public string ReadTargetLanguage(Stream stream) => ReadAsXliffFileModel(stream).TargetLanguage;
}
