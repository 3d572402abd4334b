/*
 * Declares the write side for software products: change and add requests, each wrapped in a
 * SoftwareProductCommand of that type, go to HandleAsync overloads that both return the resulting
 * SoftwareProductModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands
{
  /// <summary>
  /// Provides the command handlers for SoftwareProduct.
  /// </summary>
  public interface ISoftwareProductCommandHandler
  {
    Task<SoftwareProductModel> HandleAsync(SoftwareProductCommand<SoftwareProductChangeRequest> command, CancellationToken cancellationToken = default);
    Task<SoftwareProductModel> HandleAsync(SoftwareProductCommand<SoftwareProductAddRequest> command, CancellationToken cancellationToken = default);
  }
}
