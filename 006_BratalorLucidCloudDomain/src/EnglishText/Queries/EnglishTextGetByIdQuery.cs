namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Queries;

/// <summary>
/// SHELL
/// </summary>
public class EnglishTextGetByIdQuery
{
}
