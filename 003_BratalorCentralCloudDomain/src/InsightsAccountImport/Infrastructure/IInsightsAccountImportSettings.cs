/*
 * Import settings; FreeOnly is a read-only flag supplied by implementations.
 */
namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Infrastructure;

public interface IInsightsAccountImportSettings
{
	bool FreeOnly { get; }
}
