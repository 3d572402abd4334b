using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Queries;

/// <summary>
/// One English text by id.
/// </summary>
public class EnglishTextGetByIdQuery
{
    [Identifier("EnglishTexts")]
    public string Id { get; set; }
}
