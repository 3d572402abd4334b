/*
 * Finds a subdivision by its name within one country. Both the country id and the name are
 * validated before the query is sent, and the handler must return exactly one match.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Address.Domain.Subdivision.Models;
using Bratalor.Address.Domain.Subdivision.Queries;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class SubdivisionQueryHandlerExtensions
{
public static async Task<SubdivisionModel> GetByNameAsync(this ISubdivisionQueryHandler subdivisionQueryHandler, string countryId, string name, CancellationToken cancellationToken = default)
{
RequiredStringValidator.Validate(countryId, "countryId");
RequiredStringValidator.Validate(name, "name");

var result = await subdivisionQueryHandler.HandleAsync(new SubdivisionGetAllQuery
{
Name = name,
CountryId = countryId,
}, cancellationToken).ConfigureAwait(false);

// No match and several matches with that name in the country both raise ObjectNotFoundException
// naming the subdivision and the country.
if (result.Items == null || result.Items.Count() != 1)
{
throw new ObjectNotFoundException($"Subdivision {name} not found in country {countryId}");
}

return result.Items.Single();
}
}
}
