/*
 * Saves and reads the favorite client order for an account as a sequence of client ids.
 */
namespace Bratalor.Lucid.Cloud.Domain.Client.Infrastructure;

public interface IClientFavoriteOrderRepository
{
  /// <summary>
  /// A new CancellationToken() equals default, so omitting the token gives one that never cancels.
  /// </summary>
  Task SaveAsync(string accountId,
                 IEnumerable<string> clientIds,
                 CancellationToken cancellationToken = new CancellationToken());
  Task<IEnumerable<string>> ReadAsync(string accountId,
                                      CancellationToken cancellationToken = new CancellationToken());
}
