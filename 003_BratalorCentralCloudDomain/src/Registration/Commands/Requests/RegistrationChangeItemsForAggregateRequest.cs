/*
 * Replaces a registration aggregate's items with fully described, priced items. Items may be null.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeItemsForAggregateRequest : IRegistrationRequest, IAggregateRequest
    {
        public IEnumerable<RegistrationItemCreateForAggregateRequest> Items { get; set; }
    }
}
