namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Models;

/// <summary>
/// How many texts the file holds, how many of them still need translating, and how many were machine-translated.
/// </summary>
public class TextTranslationExportOrchestrationProgressModel
{
    public int Total { get; set; }

    public int Needed { get; set; }

    public int MachineTranslations { get; set; }
}
