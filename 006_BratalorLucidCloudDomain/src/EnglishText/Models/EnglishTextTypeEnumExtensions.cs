namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Models;

/// <summary>
/// What the text types say about their texts.
/// </summary>
public static class EnglishTextTypeEnumExtensions
{
    /// <summary>
    /// Whether texts of the type hold HTML markup.
    /// </summary>
    public static bool IsTypeHtml(this EnglishTextTypeEnum type) => type == EnglishTextTypeEnum.NotificationTemplateHtmlBody;
}
