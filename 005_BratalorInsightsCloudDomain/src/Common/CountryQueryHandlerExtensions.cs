/*
 * Looks up a country by its name through the query handler and requires exactly one result.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Address.Domain.Country.Models;
using Bratalor.Address.Domain.Country.Queries;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class CountryQueryHandlerExtensions
{
public static async Task<CountryModel> GetByNameAsync(this ICountryQueryHandler countryQueryHandler, string name, CancellationToken cancellationToken = default)
{
RequiredStringValidator.Validate(name, "name");
var result = await countryQueryHandler.HandleAsync(new CountryGetAllQuery
{
Name = name,
}, cancellationToken).ConfigureAwait(false);

// Zero matches and several matches both raise ObjectNotFoundException, so an ambiguous name is
// reported as not found.
if (result.Items == null || result.Items.Count() != 1)
{
throw new ObjectNotFoundException($"Country {name} not found");
}

return result.Items.Single();
}
}
}
