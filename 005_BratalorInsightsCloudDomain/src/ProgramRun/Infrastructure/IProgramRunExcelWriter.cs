/*
 * Declares a synchronous writer that turns a sequence of ProgramRunWithDetailsModel into the bytes
 * of a file.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Infrastructure
{
    public interface IProgramRunExcelWriter
    {
        byte[] GetFileAsBytes(IEnumerable<ProgramRunWithDetailsModel> programRuns);
    }
}
