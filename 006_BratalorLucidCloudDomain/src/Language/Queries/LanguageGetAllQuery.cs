using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Language.Queries;

/// <summary>
/// Every language the app is translated into.
/// </summary>
[Identifier("Languages")]
public class LanguageGetAllQuery
{

}
