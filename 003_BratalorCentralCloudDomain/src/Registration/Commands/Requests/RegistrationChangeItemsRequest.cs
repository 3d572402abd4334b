/*
 * Replaces a registration's items, naming each by id and quantity only, without prices.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeItemsRequest : IRegistrationRequest, IAggregateRequest
    {
        public IEnumerable<RegistrationItemCreateRequest> Items { get; set; }
    }
}
