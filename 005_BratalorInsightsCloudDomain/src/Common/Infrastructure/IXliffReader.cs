/*
 * Parses XLIFF from a stream, either into a full XliffFileModel or only to read its target
 * language string.
 */
using System.IO;
using Bratalor.Insights.Cloud.Domain.Common.Models;

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IXliffReader
    {
        XliffFileModel ReadAsXliffFileModel(Stream stream);
        string ReadTargetLanguage(Stream stream);
    }
}
