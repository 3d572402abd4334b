namespace Bratalor.Lucid.Cloud.Domain.Language.Queries;

/// <summary>
/// SHELL
/// </summary>
public class LanguageGetAllIdsQuery
{
}
