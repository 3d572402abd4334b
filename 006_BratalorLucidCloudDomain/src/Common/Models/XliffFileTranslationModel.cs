namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

/// <summary>
/// One translation unit of an XLIFF file.
/// </summary>
public class XliffFileTranslationModel
{
    public string Id { get; set; }

    public string Source { get; set; }

    public string Target { get; set; }

    public bool Translate { get; set; }

    public bool IsMachineTranslation { get; set; }

    public XliffFileTranslationStateEnum? TargetState { get; set; }
}
