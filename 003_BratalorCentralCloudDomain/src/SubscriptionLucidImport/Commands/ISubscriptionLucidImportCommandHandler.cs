/*
 * Declares the Lucid import commands, add and rerun, selected by the request type in
 * SubscriptionLucidImportCommand<T>. Both return the import model so the result needs no follow-up
 * read.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Models;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands
{
    public interface ISubscriptionLucidImportCommandHandler
    {
        Task<SubscriptionLucidImportModel> HandleAsync(SubscriptionLucidImportCommand<SubscriptionLucidImportAddRequest> command, CancellationToken cancellationToken = default);
        Task<SubscriptionLucidImportModel> HandleAsync(SubscriptionLucidImportCommand<SubscriptionLucidImportRerunRequest> command, CancellationToken cancellationToken = default);
    }
}
