/*
 * Selects one system category option by required Id, with a language for translating its name.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.SystemCategoryOption.Queries;

[Identifier("SystemCategoryOptions")]
public class SystemCategoryOptionGetByIdQuery
{
    [Required]
    public string Id { get; set; }
    public string Language { get; set; }
}
