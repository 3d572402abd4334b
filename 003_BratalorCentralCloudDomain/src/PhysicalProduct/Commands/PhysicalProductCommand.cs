/*
 * Command that pairs a PhysicalProductIdentifier with a request of any IPhysicalProductRequest
 * type, plus an optional user id.
 */
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands
{
  public class PhysicalProductCommand<T> : AggregateCommand<PhysicalProductIdentifier, T>
    where T : IPhysicalProductRequest
  {
    public PhysicalProductCommand(PhysicalProductIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
    {
    }
  }
}
