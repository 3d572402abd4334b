namespace Bratalor.Insights.Cloud.Domain.Language.Models
{
    /// <summary>
    /// A language texts can be translated into; only published languages can be chosen by accounts.
    /// </summary>
    public class LanguageModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool Published { get; set; }
    }
}
