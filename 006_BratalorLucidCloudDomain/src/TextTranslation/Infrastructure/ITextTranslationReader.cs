/*
 * Read contract for text translations. It returns one translation by id or a paged list of
 * TextTranslationModel, selected by the query type passed in.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Models;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;
namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Infrastructure
{

    public interface ITextTranslationReader
    {
        Task<TextTranslationModel> HandleAsync(TextTranslationGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<TextTranslationModel>> HandleAsync(TextTranslationGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
