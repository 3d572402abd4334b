/*
 * Query holding only the Required ProgramId for the Excel file request.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;

public class MonthlyScanCountGetExcelFileQuery
{
    [Required] public string ProgramId { get; set; }
}
