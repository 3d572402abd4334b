/*
 * Reads one base email template as text; no argument selects which template.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Central.Cloud.Domain.Common.Infrastructure;

public interface IBaseEmailTemplateReader
{
    Task<string> GetAsStringAsync(CancellationToken cancellationToken = default);
}
