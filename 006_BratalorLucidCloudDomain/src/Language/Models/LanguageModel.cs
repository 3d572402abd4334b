namespace Bratalor.Lucid.Cloud.Domain.Language.Models;

/// <summary>
/// A language the app is translated into; the id is its code, such as "es".
/// </summary>
public class LanguageModel
{
    public string Id { get; set; }

    public string Name { get; set; }

    public bool Published { get; set; }
}
