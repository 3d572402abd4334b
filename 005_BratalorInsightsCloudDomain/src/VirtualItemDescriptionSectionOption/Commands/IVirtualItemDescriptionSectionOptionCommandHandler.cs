/*
 * Declares the command side for description section options. Each HandleAsync overload takes a
 * command wrapping a create, change or change-order request, and the generic argument selects the
 * overload.
 */
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands;

public interface IVirtualItemDescriptionSectionOptionCommandHandler
{
    Task<VirtualItemDescriptionSectionOptionModel> HandleAsync(
        VirtualItemDescriptionSectionOptionCommand<VirtualItemDescriptionSectionOptionCreateRequest> command,
        CancellationToken cancellationToken = default);

    Task<VirtualItemDescriptionSectionOptionModel> HandleAsync(
        VirtualItemDescriptionSectionOptionCommand<VirtualItemDescriptionSectionOptionChangeRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The change-order overload returns no model, unlike create and change, so callers get no
    /// updated option back from it.
    /// </summary>
    Task HandleAsync(
        VirtualItemDescriptionSectionOptionCommand<VirtualItemDescriptionSectionOptionChangeOrderRequest> command,
        CancellationToken cancellationToken = default);
}
