/*
 * Looks up a biomarker by its name, which must be supplied.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Queries;

public class BiomarkerGetByNameQuery
{
    [Required]
    public string Name { get; set; }
}
