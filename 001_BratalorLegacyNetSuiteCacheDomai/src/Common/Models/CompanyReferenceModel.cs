/*
 * The Id and name of a company, plus a type that is not nullable.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class CompanyReferenceModel
{
    public string Id { get; set; }

    public string Name { get; set; }

    public CompanyTypeEnum Type { get; set; }
}
