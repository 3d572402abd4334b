/*
 * Read side for languages, matching the three overloads of ILanguageReader and its IEnumerable
 * return types.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Language.Models;

namespace Bratalor.Lucid.Cloud.Domain.Language.Queries;

/// <summary>
/// Define una interface para el manejador de consultas de Language.
/// </summary>
public interface ILanguageQueryHandler
{
    Task<LanguageModel> HandleAsync(LanguageGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<IEnumerable<LanguageModel>> HandleAsync(LanguageGetAllQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// Yields only id strings instead of LanguageModel objects.
    /// </summary>
    Task<IEnumerable<string>> HandleAsync(LanguageGetAllIdsQuery query, CancellationToken cancellationToken = default);
}
