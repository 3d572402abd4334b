namespace Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;

/// <summary>
/// SHELL
/// </summary>
public class DistributorProductDescriptionSectionOptionGetAllQuery
{
}
