/*
 * Pairs a program run list query with a language string; the Excel file query wraps this object in
 * turn.
 */
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Queries
{
    public class ProgramRunGetAllWithDetailsQuery
    {
        public ProgramRunGetAllWithDetailsQuery() { }

        public ProgramRunGetAllQuery Query { get; set; }
        public string Language { get; set; }
    }
}
