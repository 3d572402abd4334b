namespace Bratalor.Lucid.Cloud.Domain.Scan.Queries;

/// <summary>
/// SHELL
/// </summary>
public class ScanGetServiceCountQuery
{
}
