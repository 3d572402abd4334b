/*
 * Filters system category options by Ids and archive state. Empty Ids or a null Archived turn that
 * filter off, and Language picks translated names.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.SystemCategoryOption.Queries;

[Identifier("SystemCategoryOptions")]
public class SystemCategoryOptionGetAllQuery
{
    public IEnumerable<string> Ids { get; set; }

    public bool? Archived { get; set; }

    public string Language { get; set; }
}
