namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

/// <summary>
/// The content of one XLIFF file: a language pair and its units.
/// </summary>
public class XliffFileModel
{
    public string SourceLanguage { get; set; }

    public string TargetLanguage { get; set; }

    public IEnumerable<XliffFileTranslationModel> Translations { get; set; }
}
