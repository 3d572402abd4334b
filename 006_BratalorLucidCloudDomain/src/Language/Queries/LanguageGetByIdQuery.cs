using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Language.Queries;

/// <summary>
/// One language the app is translated into.
/// </summary>
public class LanguageGetByIdQuery
{
    [Identifier("Languages")]
    public string Id { get; set; }
}
