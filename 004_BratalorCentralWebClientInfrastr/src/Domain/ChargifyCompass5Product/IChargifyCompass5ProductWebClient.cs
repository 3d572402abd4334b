/*
 * Declares the asynchronous client operations for ChargifyCompass5Product records, all as
 * HandleAsync overloads selected by argument type. It mirrors the Compass2 client: a single
 * lookup, a paged list, an unpaged product list, and add, change and metafield commands built on
 * ChargifyCompass5ProductCommand with a request type argument.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Models;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Queries;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Pro.WebClient.Domain.Product.Models;

namespace Bratalor.Central.WebClient.Domain.ChargifyCompass5Product
{
    /// <summary>
    /// What ChargifyCompass5ProductWebClient answers over HTTP.
    /// </summary>
    public interface IChargifyCompass5ProductWebClient
    {
        /// <summary>
        /// Spelling the default as default(CancellationToken) is the same as writing default, so
        /// callers may omit the token.
        /// </summary>
        Task<ChargifyCompass5ProductModel> HandleAsync(ChargifyCompass5ProductGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<PagedResult<ChargifyCompass5ProductModel>> HandleAsync(ChargifyCompass5ProductGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// ProductResponse here comes from the Pro product models, not the Compass ones used by the
        /// Compass2 client. The two same-named types belong to different namespaces and cannot be
        /// used in place of each other.
        /// </summary>
        Task<IEnumerable<ProductResponse>> HandleAsync(ChargifyCompass5ProductGetAllProProducts query, CancellationToken cancellationToken = default(CancellationToken));

        Task<ChargifyCompass5ProductModel> HandleAsync(ChargifyCompass5ProductCommand<ChargifyCompass5ProductAddRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        Task<ChargifyCompass5ProductModel> HandleAsync(ChargifyCompass5ProductCommand<ChargifyCompass5ProductChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns a MetafieldModel, not a ChargifyCompass5ProductModel, so the caller gets no copy
        /// of the record itself from this command.
        /// </summary>
        Task<MetafieldModel> HandleAsync(ChargifyCompass5ProductCommand<ChargifyCompass5ProductUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default(CancellationToken));
    }
}
