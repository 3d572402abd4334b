/*
 * Infrastructure reader for languages. Unlike the other readers here, it returns plain IEnumerable
 * sequences instead of a PagedResult wrapper.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.Language.Models;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Language.Infrastructure;

/// <summary>
/// Define una interface para el lector de Language.
/// </summary>
public interface ILanguageReader
{
	Task<LanguageModel> HandleAsync(LanguageGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<IEnumerable<LanguageModel>> HandleAsync(LanguageGetAllQuery query, CancellationToken cancellationToken = default);
	/// <summary>
	/// Returns only the language ids as strings, not full LanguageModel objects.
	/// </summary>
	Task<IEnumerable<string>> HandleAsync(LanguageGetAllIdsQuery query, CancellationToken cancellationToken = default);
}
