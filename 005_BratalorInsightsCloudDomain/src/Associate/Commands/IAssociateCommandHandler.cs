/*
 * Declares the write operations on an associate, with one HandleAsync overload per request type
 * wrapped in AssociateCommand. The generic argument selects the operation at compile time. Every
 * overload returns the resulting AssociateModel. The operations cover creation, sending and
 * accepting an invitation, general changes, and uploading and removing an image.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Associate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Associate.Models;

namespace Bratalor.Insights.Cloud.Domain.Associate.Commands
{
    public interface IAssociateCommandHandler
    {
        Task<AssociateModel> HandleAsync(AssociateCommand<AssociateCreateRequest> command, CancellationToken cancellationToken = default);
        Task<AssociateModel> HandleAsync(AssociateCommand<AssociateSendInvitationRequest> command, CancellationToken cancellationToken = default);
        Task<AssociateModel> HandleAsync(AssociateCommand<AssociateAcceptInvitationRequest> command, CancellationToken cancellationToken = default);
        Task<AssociateModel> HandleAsync(AssociateCommand<AssociateChangeRequest> command, CancellationToken cancellationToken = default);
        Task<AssociateModel> HandleAsync(AssociateCommand<AssociateUploadImageRequest> command, CancellationToken cancellationToken = default);
        Task<AssociateModel> HandleAsync(AssociateCommand<AssociateRemoveImageRequest> command, CancellationToken cancellationToken = default);
    }
}
